/*
 * Output command carrying the requested label visibility to KeyLabelsView. Execute itself returns
 * zero without acting.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class ShowLabelsOC : OutputCommand
{
	private bool m_on;
    
	public ShowLabelsOC(bool on)
    {
		m_on = on;
    }

	public bool On
	{
		get { return m_on; }
    }

    protected override float Execute(View view)
    {
		return 0.0f;
    }

}
