namespace DB
{
	/// <summary>
	/// The artifacts held (data table "artifact", key "artifact_id"), and the dragon skill levels they add.
	/// </summary>
	public class ArtifactDB : DataTable<ArtifactData>
	{
		public ArtifactDB() : base("artifact_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>
		/// The levels the artifacts a player holds add to a dragon skill group (their rows'
		/// dragon_skill_group_id and dragon_skill_extra_level).
		/// </summary>
		public int GetExtarLevel(long uid, long groupId)
		{
			int level = 0;
			foreach (ArtifactData data in _datas.Values)
			{
				ArtifactInfo info = data.uid == uid ? ConfigManager.inst.DB_Artifact.Get(data.artifactId) : null;
				if (info != null && info.dragonSkillGroupId == groupId)
					level += info.dragonSkillExtraLevel;
			}
			return level;
		}
	}
}
