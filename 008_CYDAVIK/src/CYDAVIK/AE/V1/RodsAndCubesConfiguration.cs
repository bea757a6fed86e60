/*
 * Holds default settings for a rods-and-cubes question. It sets child object names, limits of 5
 * rods and 9 cubes, and values of 1 per cube and 10 per rod. Each field is public with a default
 * value.
 */
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
  public  class RodsAndCubesConfiguration
  {
    public string PlayBoxName = "playSpace";
    public string ButtonsContainerName = "buttonSpace";
    public string GoalNumberName = "goalNumber";
    public string CubesContainerName = "cubesContainer";
    public string RodsContainerName = "rodsContainer";
    public string AddCubeButtonName = "cubeButtonBox";
    public string AddRodButtonName = "rodButtonBox";
    public string CubeItemName = "cubeItem";
    public string RodItemName= "rodItem";

    public int MaxRods = 5;
    public int MaxCubes = 9;
    public int CubeValue = 1;
    public int RodValue = 10;

  }
}
