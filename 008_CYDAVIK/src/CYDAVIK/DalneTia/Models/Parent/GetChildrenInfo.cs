/*
 * Holds the children-info response: a list of Child entries and one Parent, both filled by
 * Newtonsoft.Json from the children and parent keys. Child and Parent carry the same three fields
 * but stay separate types.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class GetChildrenInfo : Payload
	{
		[JsonProperty("children")]
		public List<Child> children;

		[JsonProperty("parent")]
		public Parent parent;

		public GetChildrenInfo()
		{
		}

		/// <summary>
		/// Prints each child on its own line, then the parent. A null children list or parent
		/// throws NullReferenceException, and so does a null entry in the list.
		/// </summary>
		public override string ToString ()
		{
			StringBuilder childrenText = new StringBuilder ();

			foreach (Child child in this.children) {
				childrenText.Append ("\n");
				childrenText.Append (child.ToString ());
			}

			return string.Format("[GetChildrenInfo] children:{0}\n[GetChildrenInfo] parent:\n{1}", 
				childrenText.ToString (), 
				this.parent.ToString());
		}

		/// <summary>
		/// Passes the inherited error code to GetChildrenInfoError, which maps it to response
		/// errors.
		/// </summary>
		public override IEndpointError GetErrorObject ()
		{
			return new GetChildrenInfoError(m_error);
		}
	}

	public class Child
	{
		[JsonProperty("first_name")]
		public string first_name;

		[JsonProperty("member_id")]
		public string member_id;

		[JsonProperty("avatar")]
		public string avatar;

		public Child()
		{
		}

		public override string ToString ()
		{
			return string.Format("[Child] first_name:{0}, member_id:{1}, avatar:{2}",
				this.first_name,
				this.member_id,
				this.avatar);
		}
	}

	public class Parent
	{
		[JsonProperty("first_name")]
		public string first_name;

		[JsonProperty("member_id")]
		public string member_id;

		[JsonProperty("avatar")]
		public string avatar;

		public Parent()
		{
		}

		public override string ToString ()
		{
			return string.Format("[Parent] first_name:{0}, member_id:{1}, avatar:{2}",
				this.first_name,
				this.member_id,
				this.avatar);
		}
	}
}
