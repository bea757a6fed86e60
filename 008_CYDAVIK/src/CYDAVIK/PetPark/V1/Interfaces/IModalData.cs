/*
 * Settable title, message, and accept and cancel callbacks for a modal dialog.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	using System;

	public interface IModalData
    {
        string m_title { get; set; }
        string m_message { get; set; }
        Action m_acceptCallback { get; set; }
        Action m_cancelCallback { get;  set; }
    }
}
