/// <summary>
/// Lists the playable characters, starting with a default one.
/// </summary>
public enum SelectedCharacter
{
	Default,
	Boxer,
	Cop,
	Elf,
	Ninja,
	Santa,
	Soldier
}
