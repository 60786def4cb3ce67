/*
 * A sprite asset for one look of the player: standing, jump-begin and jumping poses with none,
 * forward and upward variants, walk poses and the spin cycle. PlayerDirection picks one sheet per
 * frame and reads these fields.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "PlayerSpriteSheet", menuName = "Scriptable Objects/PlayerSpriteSheet")]
public class PlayerSpriteSheet : ScriptableObject
{
    public Sprite standingForward;

    public Sprite standingUpward;

    [Space(10)]
    public Sprite jumpBeginNone;
    
    public Sprite jumpBeginForward;

    public Sprite jumpBeginUpward;

    [Space(10)]
    
    public Sprite jumpingNone;
    
    public Sprite jumpingForward;

    public Sprite jumpingUpward;

    [Space(10)]
    
    public Sprite walkTogether;

    public Sprite walkApart;

    public Sprite walkTogetherForward;

    public Sprite walkApartForward;

    public Sprite walkTogetherUpward;

    public Sprite walkApartUpward;

    /// <summary>
    /// This must hold at least one sprite, because PlayerDirection takes an index modulo its
    /// length.
    /// </summary>
    [Space(10)]
    
    public Sprite[] spinSprites;


}
