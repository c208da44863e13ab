using System;

namespace BelveNo.DataContracts
{
    [Serializable]
    public class BelveNoException : Exception
    {
        public BelveNoException(string message)
            : base(message)
        {
        }

        public BelveNoException(string format, params object[] args)
            : base(String.Format(format, args))
        {
        }
    }
}
