/*
 * One table cell: an id plus optional text and image, and the user's bool and int input. The full
 * constructor defaults text and image to null and the inputs to false and 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class Cell : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
    {
        public Cell()
        {
        }

        public Cell(int id, string text=null, Texture2D image=null, bool boolUserInput=false, int intUserInput=0)
        {
            this.id = id;
            this.image = image;
            this.text = text;
            this.boolUserInput = boolUserInput;
            this.intUserInput = intUserInput;
        }

        public string text { get; set; }
        public Texture2D image { get; set; }
        public bool boolUserInput { get; set; }
        public int intUserInput { get; set; }
    }
}
