/*
 * All-or-none cache for one UnivID domain and type, passing true as the all-or-none flag.
 */
namespace BrimeDex.APIShared {
  public class AllOrNoneUnivIDCache : Cache {
    public AllOrNoneUnivIDCache(UnivIDDomain domain, UnivIDType type) : base(domain, type, true) { }
  }
}
