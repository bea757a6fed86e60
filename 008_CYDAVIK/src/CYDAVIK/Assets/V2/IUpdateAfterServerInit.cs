/*
 * Has the same shape as the after-login contract, but applies to updates made after server
 * initialization.
 */
using System.Collections;

namespace CYDAVIK.Assets.V2 {
  public interface IUpdateAfterServerInit {

    IEnumerator PrepareUpdateAfterServerInit ();
    int GetUpdatedElementAfterServerInitCount ();
    IEnumerator WaitForResourcesUpdateAfterServerInit (int resIndex);

  }
}
