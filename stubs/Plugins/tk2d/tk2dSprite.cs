// Stand-in for the tk2d plug-in's tk2dSprite: a plain sprite; everything it keeps is in tk2dBaseSprite.
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
}
