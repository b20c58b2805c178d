using System.Collections.Generic;

/// <summary>
/// What one rule step did: the cells it removes, the flowers it creates and the flowers it changes.
/// </summary>
public class RemoveCellGroup
{
    public enum RemoveCellGroup_SourceType
    {
        general,
        create,
        stem_flower,
        item_bomb,
        item_magic,
        item_more_flower_after_end,
        item_pollen_sac,
        item_scissor,
        item_score
    }

    public RemoveCellGroup_SourceType sourceType = RemoveCellGroup_SourceType.general;
    public List<GameCell> removeGameCellList = new List<GameCell>();
    public List<Flower> newFlowerList = new List<Flower>();
    public List<Flower> changeFlowerList = new List<Flower>();
    public Flower.ColorType color = Flower.ColorType.none;
    public int col;
    public int row;
}
