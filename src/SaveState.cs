/*
 * Player progress that SaveManager serializes to XML through its public fields.
 */
using System.Collections.Generic;

public class SaveState
{
    public int currentLevel;
    public int gold;
    public float sensitivity;
    public List<int> unlockedLevels = new List<int>();
}
