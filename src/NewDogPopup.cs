/*
 * Announces a dog that was just obtained or levelled up. Show fills the name, sprite and grade
 * label, plus a text that is either a new-dog note or the change from level-1 to level, then opens
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewDogPopup : BasePopup
{
    public Text txtName;
    public Image imgDog;
    public Text txtGrade;
    public Text txtDesc;

    public static NewDogPopup Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public void Show(int index, bool isNew)
    {
        SoundManager.Instance.Play("animal_get");

        DogData.Data data = DataManager.DogData.GetData(index);
        int level = AppData.DogsLevel[index];

        txtName.text = data.name;
        // The sprite comes from the game panel's ball textures by data.index.
        imgDog.sprite = PopGamePanel.Instance.texBalls[data.index];
        txtDesc.text = isNew ? "New Dog" : string.Format("Level UP! <color=#ffff00>{0} ▶ {1}</color>", (level - 1), level);
        // A grade outside 0 to 2 leaves the previous grade text in place.
        switch (data.grade)
        {
            case 0:
                txtGrade.text = "Normal";
                break;

            case 1:
                txtGrade.text = "Rare";
                break;

            case 2:
                txtGrade.text = "Unique";
                break;

        }

        Show();
    }
}
