/*
 * A subject from JSON whose fact list is filled by LinkSubjectToFacts through AddFact. Facts
 * returns a new interface array on each access, so callers cannot add to the list through it.
 */
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.LearningPath.V2.Data;
using Newtonsoft.Json;

namespace CYDAVIK.LearningPath.V2.Payload
{
	public class SubjectPayload : ISubjectInfo, IKeyedPayloadInfo
	{
		/// <summary>
		/// Capacity 5 is only a starting size; the list grows past it.
		/// </summary>
		private readonly List<LearningPathFactInfoPayload> m_facts =
			new List<LearningPathFactInfoPayload>( 5 );

		public int Id { get; protected set; }

		[JsonProperty( "name" )] public string Name { get; protected set; }

		[JsonProperty( "shortname" )] public string ShortName { get; protected set; }

		[JsonProperty( "image" )] public string Image { get; protected set; }

		[JsonProperty( "sound" )] public string Sound { get; protected set; }

		[JsonProperty( "shortsound" )] public string ShortSound { get; protected set; }

		public IFactInfo[] Facts
		{
			get { return m_facts.Select( o => (IFactInfo) o ).ToArray(); }
		}

		public void AddFact( LearningPathFactInfoPayload fact )
		{
			m_facts.Add( fact );
		}
	}
}
