/*
 * Combines MDragonBall's ball-type field with the IDragonBall contract for a gameplay piece.
 */
using UnityEngine;


namespace Welrinor.BubbleShooter.DragonBall
{
    public class DragonBall: MDragonBall, IDragonBall
    {
        public void Impact() { }
	}
}
