/*
 * Draws an integer with a row of UI Image children named Num0, Num1 and so on. SetSprite must run
 * before ValueUpdate: it finds the children once, stores the digit sprites and spaces the images
 * one sprite width apart. ValueUpdate then sets each image's sprite to the matching digit.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageNumber : MonoBehaviour
{
    private Image[] numbers;
    private Sprite[] numSprite;
    private int currentValue;
    // The width the images are already spaced by, so a later SetSprite moves them only by the change.
    private float spacing;

    // Use this for initialization
    void Awake()
    {
        currentValue = 0;
    }

    public void ValueUpdate(int newValue)
    {
        if(newValue == currentValue)
        {
            return;
        }

        int count = 1;

        // Fills from the last image leftward, with count as the decimal place: 472 on three images
        // gives 2, 7, then 4. Digits above the number of images are dropped.
        for(int i = (numbers.Length - 1); i >= 0; i--)
        {
            var newshow = newValue % (int)Mathf.Pow(10, count);
            var show = newshow / (int)Mathf.Pow(10, count - 1);

            numbers[i].sprite = numSprite[show];
            count++;
        }

        currentValue = newValue;
    }

    public void SetSprite(Sprite[] numberSprite)
    {
        if(numbers == null)
        {
            var root = transform;

            numbers = new Image[root.childCount];

            for(int i = 0; i < numbers.Length; i++)
            {
                numbers[i] = root.FindChild("Num" + i).GetComponent<Image>();
            }
        }

        numSprite = numberSprite;
        // -1 makes the next ValueUpdate redraw even when its value is 0.
        currentValue = -1;

        var width = numSprite[0].rect.width * numbers[0].transform.lossyScale.x;

        for(int i = 0; i < numbers.Length; i++)
        {
            numbers[i].sprite = numSprite[0];
            numbers[i].rectTransform.Translate(Vector3.right * (width - spacing) * i);
        }
        spacing = width;
    }

    public int GetShowValue()
    {
        return currentValue;
    }
}
