/// <summary>
/// Numbered asset categories, with Invalid as zero, the default value of an unset field.
/// </summary>
public enum AssetType
{
	Invalid = 0,
	AnimationClip = 1,
	AudioClip = 2,
	Cubemap = 3,
	Flare = 4,
	Font = 5,
	GUISkin = 6,
	Material = 7,
	Mesh = 8,
	MovieTexture = 9,
	PhysicMaterial = 10,
	Prefab = 11,
	RenderTexture = 12,
	Shader = 13,
	TextAsset = 14,
	Texture2D = 15,
};
