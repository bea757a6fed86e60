/*
 * Derived classes supply the error lists. The constructor stores the code and computes this
 * instance's errors once, using an empty list when the result is null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Base of every endpoint's error object: turns the server's error code into the endpoint's
    /// documented ResponseErrors (derived classes say which).
    /// </summary>
    public abstract class EndpointError : IEndpointError
    {
        protected readonly ErrorCode m_code;
        private readonly List<ResponseError> m_responseErrors;
        private readonly List<ResponseError> m_allPossibleErrors;

        protected EndpointError(ErrorCode code, List<ResponseError> allPossibleErrors)
        {
            m_code = code;
            m_allPossibleErrors = allPossibleErrors ?? new List<ResponseError>();
            // A virtual call from the base constructor, so the override runs before the derived
            // constructor body and may use only its argument and static data.
            m_responseErrors = GenerateResponseErrors(code) ?? new List<ResponseError>();
        }

        protected abstract List<ResponseError> GenerateAllPossibleResponseErrors();

        protected abstract List<ResponseError> GenerateResponseErrors(ErrorCode code);

        public ReadOnlyCollection<ResponseError> ResponseErrors()
        {
            return m_responseErrors.AsReadOnly();
        }

        public ReadOnlyCollection<ResponseError> AllPossibleResponseErrors()
        {
            // Recomputed on each call; the list passed to the constructor is used only when the
            // override returns null.
            return (GenerateAllPossibleResponseErrors() ?? m_allPossibleErrors).AsReadOnly();
        }

        public override string ToString()
        {
            // A subclass XError with two errors gives "[XError] first, second", each error in its
            // ToString form.
            return string.Format("[{0}] {1}", GetType().Name, string.Join(", ", m_responseErrors));
        }
    }
}
