/*
 * Concrete container type for DotInfo items; it adds nothing to its generic base.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample{
    public class DotInfoContainer : SerializableContainer<DotInfo> {
    } 
}
