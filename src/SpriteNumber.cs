/*
 * Draws an integer with SpriteRenderer children named Num0, Num1 and so on, plus an optional Comma
 * child, and fades them in or out. SetSprite must run first to collect the renderers and lay them
 * in a row. SetComma may then place the comma and shift the digits after it, and ValueUpdate sets
 * the digit sprites, optionally leaving leading zeros blank. StartFadeIn and StartFadeOut set a
 * state that Update advances each frame by deltaTime times fadeSpeed. When the first digit reaches
 * its limit, every renderer is snapped to it, the state returns to idle and the matching callback
 * fires.
 */
using UnityEngine;

public class SpriteNumber : MonoBehaviour
{
    public delegate void FadeCallback();

    private enum State
    {
        idle = 0,
        fadeIn,
        fadeOut,
    }

    public float fadeSpeed
    {
        get;
        private set;
    }

    private Sprite[] numSprite;
    private SpriteRenderer[] numbers;
    private SpriteRenderer comma;
    /// <summary>
    /// Value last drawn. It is -1 after SetSprite, so the next ValueUpdate always redraws.
    /// </summary>
    private int currentValue;
    /// <summary>
    /// When false, zero digits before the first non-zero digit get no sprite.
    /// </summary>
    private bool isShowZero;

    private State state;

    public FadeCallback FadeInCallback;
    public FadeCallback FadeOutCallback;

    // Use this for initialization
    void Awake()
    {
        currentValue = 0;
        fadeSpeed = 1f;
        state = State.idle;
    }

    void Update()
    {
        switch(state)
        {
            case State.fadeIn:
            {
                AddAlpha(Time.deltaTime * fadeSpeed);

                // Only the first digit is checked because every renderer is stepped by the same
                // amount. Setting Color.white leaves all of them at alpha exactly 1 before the
                // callback runs.
                if(numbers[0].color.a >= 1f)
                {
                    for(int i = 0; i < numbers.Length; i++)
                    {
                        numbers[i].color = Color.white;
                    }

                    if(comma != null)
                    {
                        comma.color = Color.white;
                    }

                    state = State.idle;

                    if(FadeInCallback != null)
                    {
                        FadeInCallback();
                    }
                }
            }
            break;

            case State.fadeOut:
            {
                AddAlpha(-Time.deltaTime * fadeSpeed);

                // Mirror of the fade-in end: all renderers are set to transparent white, then the
                // callback runs.
                if(numbers[0].color.a <= 0f)
                {
                    var alpha0 = new Color(1f, 1f, 1f, 0f);

                    for(int i = 0; i < numbers.Length; i++)
                    {
                        numbers[i].color = alpha0;
                    }

                    if(comma != null)
                    {
                        comma.color = alpha0;
                    }

                    state = State.idle;

                    if(FadeOutCallback != null)
                    {
                        FadeOutCallback();
                    }
                }
            }
            break;
        }
    }

    public void ValueUpdate(int newValue)
    {
        if(newValue == currentValue)
        {
            return;
        }

        // Fills from the left, with count starting at the number of digits. 507 on four renderers
        // gives 0, 5, 0, 7. With isShowZero false the first 0 gets a null sprite, while the later
        // 0 is still drawn because isFirstZero turned true at the 5.
        int count = numbers.Length;
        var isFirstZero = isShowZero;

        for(int i = 0; i < numbers.Length; i++)
        {
            var newshow = newValue % (int)Mathf.Pow(10, count);
            var show = newshow / (int)Mathf.Pow(10, count - 1);

            if(show == 0 && !isFirstZero)
            {
                numbers[i].sprite = null;
            }
            else
            {
                numbers[i].sprite = numSprite[show];
                isFirstZero = true;
            }

            count--;
        }

        currentValue = newValue;
    }

    public void SetSprite(Sprite[] numberSprite, bool isShowFirstZero = true)
    {
        if(numbers == null)
        {
            var root = transform;

            int setNumberCount = root.childCount;

            // The Comma child is not a digit, so it is left out of the count. The other children
            // must be named Num0 upward.
            if(root.FindChild("Comma"))
            {
                setNumberCount -= 1;
            }

            numbers = new SpriteRenderer[setNumberCount];

            for(int i = 0; i < numbers.Length; i++)
            {
                numbers[i] = root.FindChild("Num" + i).GetComponent<SpriteRenderer>();
            }
        }

        numSprite = numberSprite;
        currentValue = -1;

        // Doubling bounds.max.x gives the full sprite width when the pivot is centred
        // horizontally.
        float width = numSprite[0].bounds.max.x * 2;

        for(int i = 0; i < numbers.Length; i++)
        {
            numbers[i].sprite = numSprite[0];
            // Positions are set, not added, so calling SetSprite again returns the digits to a
            // plain row and drops any shift made by SetComma.
            numbers[i].transform.localPosition = Vector3.right * width * i;
        }

        isShowZero = isShowFirstZero;
    }

    public void SetComma(Sprite commaSprite, int places)
    {
        if(comma == null)
        {
            comma = transform.FindChild("Comma").GetComponent<SpriteRenderer>();
        }

        comma.sprite = commaSprite;

        // places counts the digits right of the comma. With six digits and places 3, itr is 2, so
        // the comma starts at Num2 and Num3 to Num5 are pushed right to make room.
        int itr = numbers.Length - places - 1;
        comma.transform.position = numbers[itr].transform.position;

        //Numberの横幅を計算してそこから計算する。
        var numberRight = numbers[0].sprite.bounds.max.x + commaSprite.bounds.max.x;
        var numberDown = numbers[0].sprite.bounds.min.y - commaSprite.bounds.min.y * 2;

        comma.transform.Translate(Vector3.up * numberDown + Vector3.right * numberRight);

        //悲しみの一時しのぎ2
        var right = numberRight - numbers[0].sprite.bounds.max.x + commaSprite.bounds.max.x;

        // Only the digits after the comma move, each by the same extra width.
        for(int i = itr + 1; i < numbers.Length; i++)
        {
            numbers[i].transform.Translate(Vector3.right * right);
        }
    }

    public int GetShowValue()
    {
        return currentValue;
    }

    public void StartFadeIn(float speed = 1f)
    {
        state = State.fadeIn;
        fadeSpeed = speed;

        // Steps alpha down by a full 1 before the fade begins, so Update raises it from there.
        // StartFadeOut does the reverse with +1.
        AddAlpha(-1f);
    }

    public void StartFadeOut(float speed = 1f)
    {
        state = State.fadeOut;
        fadeSpeed = speed;

        AddAlpha(1f);
    }

    /// <summary>
    /// Applies the same step to every digit and to the comma, if one was set, so the renderers stay
    /// in step.
    /// </summary>
    private void AddAlpha(float value)
    {
        for(int i = 0; i < numbers.Length; i++)
        {
            numbers[i].AddAlpha(value);
        }

        if(comma != null)
        {
            comma.AddAlpha(value);
        }
    }
}
