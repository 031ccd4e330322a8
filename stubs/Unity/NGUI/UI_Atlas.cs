// Stand-in for the NGUI atlas type named UI_Atlas (only named in an alias by the game).
public class UI_Atlas
{
}
