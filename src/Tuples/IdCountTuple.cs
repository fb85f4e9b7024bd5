/*
 * Pairs an Id with a Count and gives the pair value equality: two tuples are equal when their Ids
 * match by ordinal string comparison and their Counts are equal. The Equals overloads, the == and
 * != operators and the nested comparer exposed as IdCountComparer all apply this field comparison,
 * and the hash uses the same two fields. Both properties are settable, so a tuple must not change
 * while it sits in a hash-based collection, or lookups will miss it.
 */
using System;
using System.Collections.Generic;

namespace Talrotro.FunctionBuilder.Metadata.Tuples
{
    internal class IdCountTuple : IEquatable<IdCountTuple>
    {
        public string Id { get; set; }
        public int Count { get; set; }

        public static IEqualityComparer<IdCountTuple> IdCountComparer => IdCountComparerInstance;

        private static readonly IEqualityComparer<IdCountTuple> IdCountComparerInstance =
            new IdCountEqualityComparer();

        public bool Equals(IdCountTuple other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return string.Equals(Id, other.Id) && Count == other.Count;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != GetType())
                return false;

            return Equals((IdCountTuple)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplies the Id hash by 397 and XORs it with Count, letting overflow wrap. A
                // null Id counts as 0, so Id null with Count 5 hashes to 5.
                return ((Id != null ? Id.GetHashCode() : 0) * 397) ^ Count;
            }
        }


        public static bool operator ==(IdCountTuple left, IdCountTuple right)
        {
            // object.Equals handles null on either side before calling the override, so null ==
            // null is true and a tuple never equals null.
            return Equals(left, right);
        }


        public static bool operator !=(IdCountTuple left, IdCountTuple right)
        {
            return !Equals(left, right);
        }


        private sealed class IdCountEqualityComparer : IEqualityComparer<IdCountTuple>
        {
            public bool Equals(IdCountTuple x, IdCountTuple y)
            {
                if (ReferenceEquals(x, y))
                    return true;

                if (ReferenceEquals(x, null))
                    return false;

                if (ReferenceEquals(y, null))
                    return false;

                if (x.GetType() != y.GetType())
                    return false;

                return string.Equals(x.Id, y.Id) && x.Count == y.Count;
            }

            public int GetHashCode(IdCountTuple obj)
            {
                unchecked
                {
                    return ((obj.Id != null ? obj.Id.GetHashCode() : 0) * 397) ^ obj.Count;
                }
            }
        }
    }
}
