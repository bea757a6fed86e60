/*
 * Declares one parameterless click handler that implementers supply.
 */
namespace CYDAVIK.DDPS
{
  public interface IDDPSOnClick
  {
    void OnClick();
  }
}
