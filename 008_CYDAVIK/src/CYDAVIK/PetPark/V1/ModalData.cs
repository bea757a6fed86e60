/*
 * Plain data for a modal: a title, a message, and the callbacks for its accept and cancel buttons.
 */
using System;

using CYDAVIK.PetPark.V1.Interfaces;


namespace CYDAVIK.PetPark.V1
{

	public class ModalData : IModalData {

		// Title
		public string m_title { get; set; }

		// Message
		public string m_message { get; set; }

		// Callback functions for buttons
		public Action m_acceptCallback { get; set; }
		public Action m_cancelCallback { get; set; }
	}
}
