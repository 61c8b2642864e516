/// <summary>
/// Type codes that Snapper, Witch and Zombie pass to Status.SetType: the DungeonObjectBuilder
/// codes of their prefabs (the Zombie class is the Commoner).
/// </summary>
public class MonsterStatus
{
    public static class TYPE
    {
        public const int ZOMBIE = DungeonObjectBuilder.Commoner;
        public const int SNAPPER = DungeonObjectBuilder.Snapper;
        public const int WITCH = DungeonObjectBuilder.Witch;
    }
}
