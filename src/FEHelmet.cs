/*
 * A helmet gallery tile. It is hidden when it has no definition, shows the helmet sprite when
 * unlocked, and shows a lock with a percentage otherwise. Tapping it scrolls the page carousel to
 * the page holding the tile.
 */
using UnityEngine;

public class FEHelmet : MonoBehaviour 
{
	public UnityEngine.UI.Image image;
	public GameObject selected;
	public UIText percentageText;
	public GameObject lockedImage;
    
    // Code related
    private EKHelmetDef def;
    private FEHelmetPage page;

    public void Setup(EKHelmetDef h, FEHelmets helmetsScreen, FEHelmetPage page)
	{
		this.page = page;
        gameObject.SetActive(h != null);
		def = h;

        if (h == null)
        {
            return;
        }

		image.sprite = h.gallerySprite;

		bool locked = h.IsLocked ;
		float progress = h.GetProgress();

		percentageText.gameObject.SetActive(locked && progress > 0);
		lockedImage.SetActive(locked);
		percentageText.gameObject.SetActive(locked);
		image.gameObject.SetActive(!locked);
		if (locked)
		{
            // Progress is scaled by 100 and rounded; for example, 0.456 gives "46%".
            percentageText.Text = Mathf.RoundToInt(progress * 100).ToString() + "%";
		}

		if(selected)
			selected.SetActive(false);
	}

	public void OnSelect()
	{
        if (def != null)
        {
            UIPages pages = page.pages;
            // Scrolls only when the carousel is not already on this tile's page.
            if (pages.curPage != page.curIndex)
            {
                pages.ScrollTo(page.curIndex);
            }
        }
    }
}
