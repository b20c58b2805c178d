/*
 * Builds a Flower placed at the given column and row, with no further setup beyond those two
 * fields.
 */
using UnityEngine;

public class FlowerGenerator : Singleton<FlowerGenerator>
{
    internal Flower GenerateFlower(int col, int row)
    {
        int Level = 0;

        int rate = Random.Range(0, Level * 121);
        if (Level > 0)
        {
            rate %= Level;
        }


        Flower flower = new Flower();

        flower.col = col;
        flower.row = row;

        return flower;

    }


}
