/*
 * Contract for a modal dialog's content: a title, a message, and accept and cancel callbacks.
 */
using System;

namespace CYDAVIK.Store.IOC.Interface
{
    public interface IModalData
    {
        string m_title {get;set;}
        string m_message {get;set;}
        Action m_acceptCallback {get;set;}
        Action m_cancelCallback {get;set;}
    }
}
