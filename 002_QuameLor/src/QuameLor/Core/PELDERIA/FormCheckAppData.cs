/*
 * Check-app form data that holds only the shared fields FormData copies.
 */
using System;

namespace QuameLor.Core.PELDERIA
{
    public class FormCheckAppData : FormData
    {
        public FormCheckAppData() : base()
        {

        }

        public FormCheckAppData(FormData commonData, Uri uri)
            : base(commonData, uri)
        {

        }
    }
}
