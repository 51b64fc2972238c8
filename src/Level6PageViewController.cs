/*
 * Fills the level's four background sprites from the preloaded sprite table, so Init must run
 * after those assets are loaded, since each sprite is fetched by its path key.
 */
using UnityEngine;

public class Level6PageViewController : BaseView {
    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer table;
    [Space]
    public SpriteRenderer chair;
    [Space]
    public SpriteRenderer deco;

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1006/Lv6/bg.jpg"];
        table.sprite = BasePageManager.loadedSprite["HUGS1006/Lv6/table.png"];
        chair.sprite = BasePageManager.loadedSprite["HUGS1006/Lv6/chair.png"];
        deco.sprite = BasePageManager.loadedSprite["HUGS1006/Lv6/deco.png"];
    }

    public void ShowLisa()
    {
    }
}
