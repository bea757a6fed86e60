/*
 * The top level of the static tab JSON: a success flag plus the payload.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System;

public class StaticButtonsStructure : SerializableObject
{

	public Boolean success { get; set; }

	public StaticButtonsInfo payload { get; set; }

}
