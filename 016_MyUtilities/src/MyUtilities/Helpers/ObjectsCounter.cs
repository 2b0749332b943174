/*
 * Counts objects per runtime type, keyed by the hash code of the Type, and sums the counts for
 * chosen types or for all of them.
 */
namespace MyUtilities.Helpers
{
    using System.Collections.Generic;
    using System.Linq;

    public class ObjectsCounter
    {
        #region Properties

        private Dictionary<int, int> counters { get; }

        /// <summary>
        /// Sums every type's count, giving 0 when nothing has been counted.
        /// </summary>
        public int TotalEntities => counters.Values.Sum(x=> x);
        #endregion Properties

        #region Constructors

        public ObjectsCounter()
        {
            counters = new Dictionary<int, int>();
        }

        #endregion Constructors

        #region Methods

        public void Increase(object o)
        {
            // A null o throws here, because GetType is called on it.
            int hashCode = o.GetType().GetHashCode();

            if (!counters.ContainsKey(hashCode))
            {
                counters.Add(hashCode, 0);
            }

            counters[hashCode]++;
        }

        public int GetCount(params System.Type[] types)
        {
            int number = 0;

            // Types never seen add 0, and a type listed twice is added twice.
            foreach (var type in types)
            {
                int hashCode = type.GetHashCode();

                if (counters.ContainsKey(hashCode))
                {
                    number += counters[hashCode];
                }
            }

            return number;
        }

        #endregion Methods
    }
}
