/// <summary>
/// One caught fish in GameInfo's list: the sprite the shop shows and what it sells for.
/// </summary>
public class FishEntry {
	public string spriteName;
	public float mass;
	public float value;
}
