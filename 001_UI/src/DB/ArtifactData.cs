using System.Collections;

namespace DB
{
	/// <summary>
	/// An artifact a player holds (data table "artifact", key "artifact_id": its artifact table row, and
	/// "uid", who holds it).
	/// </summary>
	public class ArtifactData
	{
		public long artifactId;
		public long uid;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "artifact_id", ref artifactId);
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			return ret;
		}
	}
}
