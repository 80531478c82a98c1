using UnityEngine;



/// <summary>
/// Basic structure of a turd part.
/// </summary>
[CreateAssetMenu(fileName= "AvatarPart",menuName = "Create Avatar Part Data")]
public class AvatarPart : ScriptableObject 
{
	/// <summary>
	/// Category and asset name are all ToJson keeps.
	/// </summary>
	public AvatarPartCategory category;
	public GameObject prefab;
	public int orderInLayer;
	public Sprite thumbnail;
	public AvatarPartNamedPosition[] namedPositions;

	public string[] animationStateNames;

	public bool isOptional;

	/// <summary>
	/// By using offset & scale we can override actual prefab object transform values
	/// </summary>
	public Vector3 offset = Vector3.zero;
	public Vector3 scale = Vector3.one;

	/// <summary>
	/// Saves only category and asset name; the part is found again by name.
	/// </summary>
	public AvatarJsonData ToJson() {  
		AvatarJsonData dataJson = new AvatarJsonData() { 
			category 		= category,
			avatarPartName 	= this.name
		};
		return dataJson;
	}
}
