using UnityEngine;

/// <summary>
/// Has no members, so it carries no behavior as written.
/// </summary>
public class BuildWeapon {
	
}
