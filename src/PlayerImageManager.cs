/*
 * Picks a character's sprite set from a two-level table, indexed first by race and then by class.
 */
using UnityEngine;

public class PlayerImageManager : MonoBehaviour
{
    [System.Serializable]
    public class ClassImage
    {
        public PlayerImages[] classImage = new PlayerImages[12];
    }
    public ClassImage[] RaceImage=new ClassImage[4];

    public PlayerImages PlayerImagesSet(BattlePlayer battlePlayer)
    {
        // Race 1, class 3 reads RaceImage[1].classImage[3].
        return RaceImage[(int)battlePlayer.BattleParameter.Race].classImage[(int)battlePlayer.BattleParameter.ClassJob];
    }
}
