/*
 * Keeps the ordered history of modifications applied to a document, newest on top, with Save
 * entries marking save points. Callers push entries with AddModification. The query methods then
 * tell user changes apart from saves, inspect the newest entry, or search back to the latest save.
 */
using System;
using System.Collections.Generic;

namespace QuameLor.Core
{
    public class DocumentModificationStack
    {
        private Stack<DocumentModification> _stack;

        public DocumentModificationStack()
        {
            _stack = new Stack<DocumentModification>();
        }
        public void AddModification(DocumentModification mod)
        {
            _stack.Push(mod);
        }

        /// <summary>
        /// True when any entry anywhere in the stack is not a Save, even one pushed before a later
        /// save.
        /// </summary>
        public bool HasUserModifications()
        {
            int count = 0;
            if (_stack.Count > 0)
            {
                foreach (DocumentModification dm in _stack)
                {
                    if ((dm is Save) == false)
                    {
                        count++;
                    }
                }
            }
            return count > 0;
        }

        /// <summary>
        /// Gets if actions of relevance to the user are unsaved.
        /// </summary>
        public bool HasUnsavedUserModifications()
        {
            if (_stack.Count == 0) return false;

            try
            {
                // Only the newest entry is checked, and its Inline flag is the answer.
                return _stack.Peek().Inline;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public void Clear()
        {
            _stack.Clear();
        }

        /// <summary>
        /// Lets foreach run directly over this object, as Contains does; a Stack enumerates from
        /// newest to oldest.
        /// </summary>
        public IEnumerator<DocumentModification> GetEnumerator()
        {
            return _stack.GetEnumerator();
        }

        public int Count()
        {
            return _stack.Count;
        }

        public DocumentModification GetLastModification()
        {
            if (_stack.Count == 0) return null;

            return _stack.Peek();
        }

        /// <summary>
        /// Gets if the stack contains a modification of the specified type.
        /// </summary>
        public bool Contains(Type modificationType, bool unsavedOnly)
        {
            // Walks from newest to oldest; with unsavedOnly it stops at the first Save, so only
            // entries pushed after the latest save can match. E.g. after pushes of Rotation, Save
            // and Metadata, searching for RotationModification with unsavedOnly sees Metadata,
            // then Save, and returns false. Types must match exactly, so a subclass does not match
            // its base type.
            foreach (DocumentModification dm in this)
            {
                if (dm is Save && unsavedOnly) return false;
                if (dm.GetType() == modificationType) return true;
            }
            return false;

        }
    }
}
