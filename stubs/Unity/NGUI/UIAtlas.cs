// Stand-in for NGUI's UIAtlas (only named in an alias by the game).
public class UIAtlas
{
}
