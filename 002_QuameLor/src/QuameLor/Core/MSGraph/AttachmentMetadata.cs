/*
 * Plain data holder for one attachment's identifier, name, content type, size, last modification
 * time and inline flag.
 */
using System;

namespace QuameLor.Core.MSGraph {
    public class AttachmentMetadata {
        public AttachmentMetadata() {

        }
        public string id { get; set; }
        public DateTime lastModifiedDateTime { get; set; }
        public string name { get; set; }
        public string contentType { get; set; }
        public long size { get; set; }
        public bool isInline { get; set; }
    }
}
