/*
 * Reads one claim value from the current thread's principal. This happens only when the
 * GALRITIXUseClaimsIdentityClaims setting is "true" (ignoring case) and the identity is a
 * ClaimsIdentity; otherwise, or when no claim of that type exists, the result is null.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading;

namespace BrimeDex.APIShared
{
    public class ClaimsIdentityHelper
    {
        internal ClaimsIdentityHelper()
        {

        }

        public String GetValueFromClaimByType(string claimType)
        {
            // Check whether to use claims or not
            if (!String.Equals(Config.GetSetting("GALRITIXUseClaimsIdentityClaims"),"true",StringComparison.OrdinalIgnoreCase) || !(Thread.CurrentPrincipal?.Identity is ClaimsIdentity))
            {
                return null;
            }

            var identity = Thread.CurrentPrincipal?.Identity as ClaimsIdentity;
            if (identity == null)
                return null;

            // When several claims share the type, the first one wins. Types are compared by exact,
            // case-sensitive string equality.
            var value = identity.Claims.Where(c => c.Type == claimType)
                .Select(c => c.Value).FirstOrDefault();
            return value;
        }
    }
}
