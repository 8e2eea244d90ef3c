/*
 * Horizontal line blast. It spawns a horizontal ray effect and waits 0.15 s, then explodes 23
 * cells: the row from x−10 to x+10 plus the centre column at y−1 and y+1.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.Explosions {
    public class MixExplosion_0_0_Hor : MixExplosion {
        private static readonly int[,] _explosionMap = {
                                                            { 0,-1}, {-10,0}, {-9,0}, {-8, 0}, {-7, 0}, {-6, 0}, {-5, 0}, {-4, 0}, {-3, 0}, {-2, 0}, {-1, 0}, {0,0}, {1,0}, {2,0}, {3,0}, {4,0}, {5,0}, {6,0}, {7,0}, {8,0}, {9,0},{10,0}, {0,1}
                        }; 

        public MixExplosion_0_0_Hor() : base(_explosionMap) {
        }

        public override IEnumerator Do(Bomb context) {
            ContentAssistant.main.GetItem("Ray_line_once_horizontal", context.transform.position);
            yield return new WaitForSeconds(0.15f);
            yield return base.Do(context);
        }
    }
}
