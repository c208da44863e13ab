using System.IdentityModel.Selectors;
using System.ServiceModel;

namespace BelveNo.Recorder.ServiceImplementation
{
    /// <summary>
    /// The admin host's user name validator. The host's binding has no security, so no credentials
    /// ever reach it; a user name that does is refused.
    /// </summary>
    public class CustomUserPassValidator : UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            throw new FaultException("Unknown user name or incorrect password.");
        }
    }
}
