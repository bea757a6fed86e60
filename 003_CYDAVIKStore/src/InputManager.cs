/*
 * Holds one process key that acts as an input lock. ProcessSet claims it only when it is free,
 * ProcessRelease frees it only for the same key, and IsProcess reports whether it is held.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Store {
public class InputManager : Interface.IInputManager
{
	// Data
	protected string processKey;

    public InputManager()
    {
        Setup();
    }

    ~InputManager()
    {
    }

    public virtual string ProcessGet()
    {
        return processKey;
    }

    public virtual bool IsProcess()
    {
		bool returnValue = false;
        if (processKey != null) { returnValue = true; }
        return returnValue;
    }

    /// <summary>
    /// After ProcessSet("a"), a call to ProcessSet("b") is ignored and ProcessRelease("b") leaves
    /// "a" held.
    /// </summary>
    public virtual void ProcessRelease(string process_key)
    {
    	if (processKey == process_key) {
    		processKey = null;
    	}
    }

    public virtual void ProcessSet(string process_key)
    {
    	if (processKey == null) {
    		processKey = process_key;
    	}
    }

    protected virtual void Setup() { SetupVars(); }

    protected virtual void SetupVars()
    {
        processKey = null;
    }

    public virtual void CleanUp()
    {
        processKey = null;
    }
}
}
