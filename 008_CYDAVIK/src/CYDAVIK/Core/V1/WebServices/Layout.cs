/*
 * An empty class that declares no fields, methods or behaviour.
 */
namespace CYDAVIK.Core.V1.WebServices
{
    public class Layout
    {
    }
}
