/*
 * A JSON model of one fact. Subject and HasPlayed are not in the JSON; LinkSubjectToFacts sets
 * both, so Subject stays null for a fact that no subject lists.
 */
using CYDAVIK.LearningPath.V2.Data;
using Newtonsoft.Json;

namespace CYDAVIK.LearningPath.V2.Payload
{
	public class LearningPathFactInfoPayload : IFactInfo, IKeyedPayloadInfo
	{
		/// <summary>
		/// A concrete back reference set by SetSubject; Subject exposes it as the interface.
		/// </summary>
		private SubjectPayload m_subject;

		[JsonProperty( "id" )] public int Id { get; protected set; }

		[JsonProperty( "title" )] public string Title { get; protected set; }

		[JsonProperty( "fact" )] public string Fact { get; protected set; }

		[JsonProperty( "subject_id" )] public int SubjectId { get; protected set; }

		[JsonProperty( "image" )] public string Image { get; protected set; }

		[JsonProperty( "sound" )] public string Sound { get; protected set; }

		public ISubjectInfo Subject
		{
			get { return m_subject; }
		}

		public bool HasPlayed { get; set; }

		public void SetSubject( SubjectPayload subject )
		{
			m_subject = subject;
		}
	}
}
