/*
 * Exception raised for Bluetooth failures, optionally carrying an arbitrary payload in
 * ExceptionData for the catcher.
 */
using System;

namespace QuameLor.Core.Bluetooth.Model {
    public class BTException: Exception {
        public object ExceptionData;
        public BTException(string msg): base(msg) {}
        public BTException(string msg, object data) : base(msg) {
            ExceptionData = data;
        }
    }
}
