/*
 * Holds small fixed-size groups of values: Pair keeps two typed values set once through its
 * constructor, while Triplet keeps three untyped values that callers can read or replace either by
 * field or by index.
 */
namespace QuameLor.Core.Tuples {
    public class Pair<T, U> {
        public Pair(T o1, U o2) {
            Param1 = o1;
            Param2 = o2;
        }

        public T Param1 { get; private set; }
        public U Param2 { get; private set; }
    }

    public class Triplet {
        public Triplet(object o1, object o2, object o3) {
            Param1 = o1;
            Param2 = o2;
            Param3 = o3;
        }

        /// <summary>
        /// Index 0, 1 or 2 maps to Param1, Param2 or Param3; any other key reads as null, and
        /// writing to it changes nothing.
        /// </summary>
        public object this[int key] {
            get {
                switch ( key ) {
                    case 0 :
                        return Param1;
                    case 1 :
                        return Param2;
                    case 2 :
                        return Param3;
                }

                return null;
            }
            set {
                switch ( key ) {
                    case 0 :
                        Param1 = value;
                        break;
                    case 1 :
                        Param2 = value;
                        break;
                    case 2 :
                        Param3 = value;
                        break;
                }
            }
        }

        public object Param1;
        public object Param2;
        public object Param3;
    }
}
