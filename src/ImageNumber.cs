/*
 * Shows number as a row of child objects cloned from prefab, each given the matching digit sprite
 * from numberSprites. Update reads back the value the current children show and rebuilds them only
 * when it differs from number, in edit mode as well as play mode.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ImageNumber : MonoBehaviour
{
    public enum TextAlign
    {
        left_align,
        right_align,
        center_align
    }

    public int number;
    public Sprite[] numberSprites;
    public TextAlign alignType = TextAlign.center_align;

    public float offset;
    public GameObject prefab;

    /// <summary>
    /// Sprites of the built digits, most significant first; GetCurrentDigit decodes the shown value
    /// from this list.
    /// </summary>
    private List<Sprite> realSprites = new List<Sprite>();

    void Start()
    {

    }

    void Update()
    {
        if (GetCurrentDigit() != number)
        {
            UpdateNumber();
        }
    }

    public void UpdateNumber()
    {
        // Destroy is deferred and not allowed in edit mode, so DestroyImmediate is used there;
        // counting down keeps indices valid as children are removed.
        for (int i = this.transform.childCount - 1; i >= 0; i--)
        {
            if (Application.isPlaying)
                UnityEngine.Object.Destroy(this.transform.GetChild(i).gameObject);
            else
                UnityEngine.Object.DestroyImmediate(this.transform.GetChild(i).gameObject);
        }

        int[] digits = GetDigitArray(number);
        Vector3 position = Vector3.zero;
        // Span from first to last digit: for 305 with offset 0.5, digits are [5,0,3], pivot is
        // 1.0, and centred children sit at -0.5, 0 and 0.5.
        float pivot = offset * (digits.Length - 1);

        if (alignType == TextAlign.center_align)
        {
            position.x = -pivot / 2;
        }
        else if (alignType == TextAlign.left_align)
        {
            position.x = 0;
        }
        else if (alignType == TextAlign.right_align)
        {
            position.x = -pivot;
        }

        if (digits.Length <= 1)
        {
            position.x = 0;
        }                

        realSprites.Clear();
        // Walks the array backwards because GetDigitArray stores the least significant digit
        // first.
        for (int i = digits.Length - 1; i >= 0; i--)
        {
            int currentNum = digits[i];

            GameObject newObject = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
            SpriteRenderer renderer = newObject.GetComponent<SpriteRenderer>();
            renderer.sprite = numberSprites[currentNum];
            newObject.transform.parent = this.transform;
            newObject.transform.localPosition = position;
            position.x += offset;                        
            realSprites.Add(renderer.sprite);
            
        }
    }

    private int[] GetDigitArray(int numberValue)
    {
        List<int> nums = new List<int>();
        int x = numberValue;
        // The do-while yields [0] for zero instead of an empty array.
        do
        {
            int div = x % 10;
            nums.Add(div);
            x /= 10;
        }
        while (x > 0);

        return nums.ToArray();
    }

    private int GetCurrentDigit()
    {
        int result = 0;
        int value = 0;

        // Returning -1 when nothing is built makes the first Update normally trigger a build.
        if (realSprites.Count <= 0)
            return -1;

        for (int i = 0; i < realSprites.Count; i++)
        {
            value = 0;
            for (int j = 0; j < numberSprites.Length; j++)
            {
                if (numberSprites[j] == realSprites[i])
                {
                    // The sprite found at index j in position i adds j*10^(count-i-1); sprites for
                    // 3, 0, 5 give 300+0+5.
                    value = (int)(j * Mathf.Pow(10, realSprites.Count - i - 1));
                    break;
                }
            }
            result += value;
        }

        return result;
    }
}
