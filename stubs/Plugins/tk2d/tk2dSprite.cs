// Stand-in for 2D Toolkit's tk2dSprite: a plain sprite; everything it keeps is in tk2dBaseSprite.
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
}
