using UnityEngine;


namespace Assets.Game.Script.Controller
{
    public class CellPos
    {
        public int col;
        public int row;

        /// <summary>
        /// First argument becomes the column and second the row, so callers must pass column before
        /// row.
        /// </summary>
        public CellPos(int i, int p)
        {
            col = i;
            row = p;
        }

        public CellPos()
        {
            col = 0;
            row = 0;
        }
    }
}
