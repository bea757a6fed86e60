/*
 * Plain data for a modal dialog: a title, message text, and the callbacks run on accept and on
 * cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Store.IOC {
public class ModalData : Interface.IModalData
{
	public ModalData() {}
	public string m_title { get; set; }
    public string m_message { get; set; }
    public Action m_acceptCallback { get; set; }
    public Action m_cancelCallback { get; set; }
}
}
