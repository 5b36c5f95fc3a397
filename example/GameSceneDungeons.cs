using UnityEngine;

/// <summary>The game scene's encounters, dungeons, combat, bosses and chests.</summary>
public partial class GameScene
{
    void BuildDungeons()
    {
    }
}
