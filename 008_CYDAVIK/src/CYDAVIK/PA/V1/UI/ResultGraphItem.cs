/*
 * Base class for a single graph row. Assigning item, directly or through Initialize, stores the
 * element and immediately calls the subclass's FillDesign to redraw the row.
 */
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
    public abstract class ResultGraphItem : MonoBehaviour
    {
        private ResultElement m_item;
        public ResultElement item
        {
            get{ return m_item;}
            set
            { 
                m_item = value;
                FillDesign (m_item);  
            }
        }

        protected abstract void FillDesign(ResultElement item);

        public void Initialize(ResultElement initParams)
        {
            item = initParams;
        }
    }
}
