/*
 * Plain holder for a grid position, as a column and row pair that defaults to 0, 0.
 */
using UnityEngine;


namespace Assets.Game.Script.Controller
{
    public class CellPos
    {
        public int col;
        public int row;

        public CellPos(int col, int row)
        {
            this.col = col;
            this.row = row;
        }

        public CellPos()
        {
            col = 0;
            row = 0;
        }
    }
}
