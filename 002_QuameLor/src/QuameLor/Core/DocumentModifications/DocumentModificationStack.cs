/*
 * Records document modifications last-in, first-out and answers whether any user edits exist and
 * whether any were made since the last save. Stack enumeration runs from the newest entry to the
 * oldest, so a query that stops at a Save sees only entries pushed after it. A TempSave does not
 * end that unsaved region.
 */
using System;
using System.Collections.Generic;

namespace QuameLor.Core.DocumentModifications
{
    public class DocumentModificationStack
    {
        private Stack<DocumentModification> _modificationsStack;
        public DocumentModificationStack()
        {
            _modificationsStack = new Stack<DocumentModification>();
        }

        public void AddModification(DocumentModification mod)
        {
            _modificationsStack.Push(mod);
        }

        public bool HasUserModifications()
        {
            int count = 0;
            if (_modificationsStack.Count > 0)
            {
                foreach (var item in _modificationsStack)
                {
                    // Save and TempSave both count as non-user entries here; any other kind makes
                    // the result true.
                    if (item is Save == false)
                    {
                        count++;
                    }
                }
            }

            return count > 0;
        }
        /// <summary>
        /// Example: pushing Rotation, Save, AddText, TempSave enumerates TempSave, AddText, Save,
        /// Rotation; TempSave is skipped, AddText counts, Save breaks, so count is 1 and the result
        /// is true.
        /// </summary>
        public bool HasUnsavedUserModifications(out int count)
        {
            count = 0;
            if (_modificationsStack.Count == 0)
            {
                return false;
            }
            try
            {
                foreach (DocumentModification item in _modificationsStack)
                {
                    if (item is TempSave == false)
                    {
                        if (item is Save == true)
                        {
                            break;
                        }
                        else
                        {
                            count++;
                        }
                    }
                }
                return count > 0;
            }
            catch (InvalidOperationException)
            {
                // Stack enumeration throws InvalidOperationException if the stack changes during
                // the loop; that case returns false, with count keeping what was counted so far.
                return false;
            }
        }
        public void Clear()
        {
            _modificationsStack.Clear();
        }

        public IEnumerator<DocumentModification> GetEnumerator()
        {
            return _modificationsStack.GetEnumerator();
        }

        public int Count()
        {
            return _modificationsStack.Count;
        }

        public DocumentModification GetLastModification()
        {
            if (_modificationsStack.Count == 0)
            {
                return null;
            }
            else
            {
                // Peek returns the most recently added entry without removing it.
                return _modificationsStack.Peek();
            }
        }

        public bool Contains(Type modificationType, bool unsavedOnly)
        {
            IEnumerator<DocumentModification> enumerator = GetEnumerator();

            while (enumerator.MoveNext())
            {
                if (unsavedOnly == true)
                {
                    // A real Save ends the search with false before the type test, so only newer
                    // entries can match; the match compares exact types, so subclasses are not
                    // found.
                    if (enumerator.Current is Save && enumerator.Current is TempSave == false)
                    {
                        return false;
                    }
                }
                if (enumerator.Current.GetType() == modificationType)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
