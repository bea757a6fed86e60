/*
 * Declares coroutine-returning steps that prepare, count and wait on resources updated after
 * login.
 */
using System.Collections;

namespace CYDAVIK.Assets.V2 {
  public interface IUpdateAfterLogin {

    IEnumerator PrepareUpdateAfterLogin ();
    int GetUpdatedElementAfterLoginCount ();
    IEnumerator WaitForResourcesUpdateAfterLogin (int resIndex);

  }
}
