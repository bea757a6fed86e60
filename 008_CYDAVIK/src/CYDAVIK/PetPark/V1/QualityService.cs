/*
 * Exposes the inherited QualityManager display size through IQualityService; CleanUp has nothing
 * to release.
 */
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.PetPark.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    public class QualityService : QualityManager, IQualityService
    {
        public QualityService(){}
		public float DisplaySize()
        {
			return QualityManager.GetDisplaySize();
		}

        public void CleanUp()
        {

        }
    }
}
