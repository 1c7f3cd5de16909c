/*
 * Runs the dog album: 30 dog entries, a detail pane for the one picked, and four slots for dogs
 * assigned to the block. AppData.Dogs holds each dog's state: 0 not owned, 1 owned, 2 owned and
 * assigned. Select fills the pane and sets current, which Selected, OnAssign and OnBtnBuy then act
 * on. Each of those recounts the assigned dogs, stopping at four, to refresh the assign label.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumPopup : BasePopup
{
    public Sprite[] texDogs;

    public Text txtName;
    public Text txtDesc;
    public Text txtLevel;
    public Image imgDog;

    public GameObject btnBuy;
    public Text txtPrice;

    public Toggle btnAssign;
    public Text txtAssign;

    public Text txtDogs;

    public ToggleGroup groupDogs;
    public UIAlbumDogs[] dogs;

    public Transform tmSelected;
    /// <summary>
    /// Slot widgets found under tmSelected; the index of each one is its Slot number.
    /// </summary>
    private UISelectedDog[] selected;

    /// <summary>
    /// Index of the dog shown in the detail pane; only Select sets it.
    /// </summary>
    private int current;

    public static AlbumPopup Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        // Passing true also finds inactive children; Awake then indexes four slots, so fewer than
        // four would throw.
        selected = tmSelected.GetComponentsInChildren<UISelectedDog>(true);
        for (int i = 0; i < 4; i++)
            selected[i].Slot = i;

		dogs = groupDogs.GetComponentsInChildren<UIAlbumDogs>(true);
		for (int i = 0; i < 30; i++)
		{
			dogs[i].GetComponent<Toggle>().group = groupDogs;
		}

		// Selecting dog 0 fills the pane and sets current before any button handler can run.
		Select(dogs[0]);
		// Fills the slots with assigned dogs in index order, up to four; e.g. if dogs 2, 5 and 9
		// are assigned, slots 0 to 2 get them and the count is 3.
		int selectCount = 0;
		for (int i = 0; i < 30; i++)
		{
			if (AppData.Dogs[i] == 2)
			{
				selected[selectCount].Init(i);
				if (++selectCount >= 4)
					break;
			}
		}

		txtAssign.text = string.Format("Assign to my block\n{0}/{1}", selectCount, 4);
		// The clamp keeps the label within 0/30 to 30/30, even if the stored count is out of
		// range.
		txtDogs.text = string.Format("{0}/{1}", Mathf.Clamp(AppData.DogCount, 0, 30), 30);
		UserDataManager.AddIntValueChangedHandler("key_dog_count", delegate (int value)
		{
			txtDogs.text = string.Format("{0}/{1}", Mathf.Clamp(value, 0, 30), 30);
		});
    }

    public override void Show()
    {
        // Entries are re-initialised on every Show, so ownership changes since the last opening
        // appear.
        for(int i=0; i<30; i++)
        {
            dogs[i].Init(i);
        }

        base.Show();
    }

    public void Select(UIAlbumDogs dog)
    {
        current = dog.Index;
        DogData.Data data = DataManager.DogData.GetData(dog.Index);
        int level = AppData.DogsLevel[current];

        txtName.text = data.name;
        txtDesc.text = string.Format("+{0} bonus points for block destroyed", AppData.BonusPoint(data, level));
        // The MAX suffix is added only when level equals maxLevel; the format string is picked
        // first and the level is then inserted.
        txtLevel.text = string.Format(level == data.maxLevel ? "LV.{0} <size=26><color=#D86AFFFF>MAX</color></size>" : "LV.{0}", level);          
        imgDog.sprite = dog.img.sprite;

        int owned = AppData.Dogs[dog.Index];
        btnAssign.interactable = owned > 0;
        btnAssign.isOn = owned == 2;
        btnBuy.SetActive(owned == 0);
        // The store price is used once the purchase manager is ready; otherwise the fallback table
        // is indexed by grade. For dog 7, the product id is "dog_07".
        if(SoldeFen.InAppPurchaseManager.Instance.IsInitialized())
            txtPrice.text = SoldeFen.InAppPurchaseManager.Instance.GetProductPrice(string.Format("dog_{0:00}", current));
        else
            txtPrice.text = string.Format("${0}", AppData.DOG_PRICE[data.grade]);
    }

    public void Selected(int index)
    {
        int owned = AppData.Dogs[current];

        // An unowned dog cannot be placed in a slot.
        if(owned == 0)
            return;

		int selectCount = 0;
		for(int i=0; i<30; i++)
		{
			if(AppData.Dogs[i] == 2)
			{
				if(++selectCount >= 4)
					break;
			}
		}

        dogs[current].imgStar.gameObject.SetActive(true);

        // Only a dog in state 1 fills the given slot and raises the count; a dog already in state
        // 2 is left in its slots.
        if (owned > 0)
        {
            if (owned == 1)
            {
                selectCount++;
                selected[index].Init(current);
            }

            AppData.Dogs[current] = 2;
        }

        txtAssign.text = string.Format("Assign to my block\n{0}/{1}", selectCount, 4);
        btnAssign.isOn = true;
    }

    public void RemoveSelected(int index)
    {
        // For the dog shown in the pane, only the assign toggle is turned off; the state change is
        // left to that toggle's listeners.
        if(current == index)
        {
            btnAssign.isOn = false;
            return;
        }

        // The dog becomes owned but unassigned, and its entry is refreshed.
        AppData.Dogs[index] = 1;
        dogs[index].Init(index);

        int count = 0;
        for(int i=0; i<30;i++)
        {
            if(AppData.Dogs[i] == 2)
            {
                if(++count >= 4)
                    break;
            }
        }

        txtAssign.text = string.Format("Assign to my block\n{0}/{1}", count, 4);
    }

    public void OnAssign(bool isOn)
    {
        int owned = AppData.Dogs[current];

        int selectCount = 0;
        for(int i=0; i<30; i++)
        {
            if(AppData.Dogs[i] == 2)
            {
                if(++selectCount >= 4)
                {
                    // With four dogs already assigned, turning on an owned but unassigned dog is
                    // refused: the toggle is reset and nothing else changes.
                    if(isOn && owned == 1)
                    {
                        btnAssign.isOn = false;
                        return;
                    }
                    break;
                }
            }
        }

        dogs[current].imgStar.gameObject.SetActive(isOn);

        if (owned > 0)
        {
            if (owned == 1 && isOn)
            {
                selectCount++;
                for(int i=0; i<4; i++)
                {
                    // An Index of -1 marks an empty slot; the first one found takes the dog.
                    if(selected[i].Index == -1)
                    {
                        selected[i].Init(current);
                        break;
                    }
                }
            } 

            else if (owned == 2 && !isOn)
            {
                selectCount--;
                for(int i=0; i<4; i++)
                {
                    if (!isOn && selected[i].Index == current)
                    {
                        // Init(-1) empties the slot that held the current dog.
                        selected[i].Init(-1);
                        break;
                    }
                }
            }

            AppData.Dogs[current] = isOn ? 2 : 1;
        }

        txtAssign.text = string.Format("Assign to my block\n{0}/{1}", selectCount, 4);
    }

    public void OnBtnBuy()
    {
        // The dog bought is kept, as another may be selected before the store answers.
        int bought = current;
        // The callback refreshes the bought dog's entry, announces it, reselects it so the pane
        // shows it as owned, and checks dog achievements.
        SoldeFen.InAppPurchaseManager.Instance.Buy(string.Format("dog_{0:00}", bought), delegate ()
        {
            dogs[bought].Init(bought);
            NewDogPopup.Instance.Show(bought, true);
            Select(dogs[bought]);

            SoldeFen.GPGSManager.Instance.CheckAchievementDogs();
        });
    }
}
