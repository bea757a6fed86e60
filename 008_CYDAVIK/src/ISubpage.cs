/*
 * Subpage contract: initialize from a payload, then set the content list and title.
 */
using System.Collections.Generic;

public interface ISubpage
{
	void Initialize(BasicsSubpageInfoPayload p_payload);
	void SetContent(IList<BasicsSubpageContent> p_list);
	void SetTitleString(string p_title);
}
