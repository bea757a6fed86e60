/*
 * Error categories: INFO through TEST come first, followed by the resource and transmitter
 * categories.
 */
namespace CYDAVIK.Error.V1
{
  public enum ErrorCategory
  {
    INFO, WARNING, ERROR, TEST,
    CAN_NOT_LOAD_RES,
    CAN_NOT_RECOGNIZE_RES,
    EXCEPTION_IN_LOAD_RES_CALLBACK,
    TRANSMITTER
   }
}
