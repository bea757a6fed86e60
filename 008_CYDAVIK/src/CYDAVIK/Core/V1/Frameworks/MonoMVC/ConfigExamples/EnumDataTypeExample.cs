/*
 * Example enum with three members; first is 0, so it is the default value.
 */
using LitJson;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
  public enum EnumDataTypeExample
  {
    first, second, third
  }
}
