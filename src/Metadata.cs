using System;

// The metadata tables of Resources/Metadata.json. Name and Description are string ids.

[Serializable]
public class LevelMetadata
{
	public int LevelId, ChapterId, Index, Challenge, ChallengeValue, PreviewId;
}

[Serializable]
public class ChapterMetadata
{
	public int Id, Name;
}

[Serializable]
public class ChallengeMetadata
{
	public int Id, Name, Description;
}

[Serializable]
public class CostumeMetadata
{
	public int Id, UnlockRequirement;
}

[Serializable]
public class PreviewMetadata
{
	public int Id, Name, Description;
}
