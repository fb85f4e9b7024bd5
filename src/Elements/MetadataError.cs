/*
 * Describes one metadata validation failure: the parameter and test it concerns, the reason, and
 * for incompatibility the other parameter's name. Equality and hashing use ParameterId, TestId,
 * ErrorReason and IncompatibleParameterName but not TestName, so errors differing only in test
 * name count as duplicates. GetErrorInfo turns it into a reason and description pair.
 */
using Talrotro.FunctionBuilder.Common.Errors;
using System;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    public class MetadataError : IEquatable<MetadataError>
    {
        public enum ErrorReasonEnum
        {
            ValueConversion,
            InvalidFunctionName,
            MissingMandatoryParameter,
            UnmatchedParameterValue,
            IncompatibleParameters,
            UnknownParameterName,
            AcceptFail,
            RejectFail,
            TooManyValues
        }

        public string ParameterId { set; get; }
        public string TestId { set; get; }
        public string TestName { set; get; }
        public ErrorReasonEnum ErrorReason { get; set; }
        public string IncompatibleParameterName { set; get; }

        public ErrorInfo GetErrorInfo()
        {
            // Reason is the enum member's name, such as "TooManyValues"; TestName becomes the
            // description.
            return new ErrorInfo { Reason = ErrorReason.ToString(), Description = TestName };
        }

        public bool Equals(MetadataError other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The static string.Equals treats two null strings as equal, so errors whose ids are
            // both unset match.
            return string.Equals(ParameterId, other.ParameterId)
                   && string.Equals(TestId, other.TestId)
                   && ErrorReason == other.ErrorReason
                   && string.Equals(IncompatibleParameterName, other.IncompatibleParameterName);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null string hashes as 0, which keeps the hash consistent with Equals treating
                // nulls as equal.
                int hashCode = (ParameterId != null ? ParameterId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (TestId != null ? TestId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ((int)ErrorReason);
                hashCode = (hashCode * 397) ^ (IncompatibleParameterName != null ? IncompatibleParameterName.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Requiring the exact same runtime type means a derived instance never equals a base
            // instance through this overload.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((MetadataError)obj);
        }
    }
}
