/*
 * Restricts what the text box can hold. Every assignment and every edit passes through one filter,
 * which upper-cases the text when asked, removes excluded characters and then removes characters
 * outside the chosen category. Each setter stores its option and reassigns Text to itself, so the
 * current content is refiltered at once. OnTextChanged refilters typed or pasted input and keeps
 * the caret where it was.
 */
using System;
using System.Windows.Forms;


public sealed class CharacterFilterTextBox : TextBox
{
    private string strExcludedChars;
    private bool bLocked;
    private bool bCapitalize;
    private FilterMode pFilterMode;

    public CharacterFilterTextBox() : base()
    {
        strExcludedChars = String.Empty;
        bLocked = false;
        bCapitalize = false;
        pFilterMode = FilterMode.All;
    }

    public string GetExcludedCharacters()
    {
        return strExcludedChars;
    }

    /// <summary>
    /// Any character in this string is removed from the text; it is an exclusion list, not an
    /// allow list.
    /// </summary>
    public void SetExcludedCharacters(string value)
    {
        strExcludedChars = value;
        // Reassigning the current text sends it back through the Text setter, so content already
        // present obeys the new exclusion list straight away.
        this.Text = this.Text;
    }

    public bool GetForceUpperCase()
    {
        return bCapitalize;
    }

    public void SetForceUpperCase(bool value)
    {
        bCapitalize = value;
        this.Text = this.Text;
    }

    public FilterMode GetFilterMode()
    {
        return pFilterMode;
    }

    public void SetFilterMode(FilterMode value)
    {
        pFilterMode = value;
        this.Text = this.Text;
    }

    public override string Text
    {
        get
        {
            return base.Text;
        }
        set
        {
            // bLocked is true only while OnTextChanged writes back text it has just filtered, so
            // that write skips a second pass.
            if (bLocked)
            {
                base.Text = value;
            }
            else
            {
                base.Text = FilterString(value);
            }
        }
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);

        // The caret is read before the write-back because replacing the text moves it;
        // FilterString shifts it left once for each removed character that sat before it.
        int selection = base.SelectionStart;
        bLocked = true;

        this.Text = FilterString(this.Text, ref selection);
        bLocked = false;
        base.SelectionStart = selection;
    }

    private string FilterString(string text, ref int selection)
    {
        if (bCapitalize)
        {
            text = text.ToUpper();
        }

        // The loop walks from the end so that removing a character never shifts indexes still to
        // be visited. Excluded characters are removed first in every mode, All included. Example
        // in Numbers mode: "a1b2" with the caret at 4 loses 'b' (caret 3) and then 'a' (caret 2),
        // giving "12" with the caret at 2.
        for (int i = (text.Length - 1); i >= 0; --i)
        {
            if (strExcludedChars.IndexOf(text[i]) != -1)
            {
                text = text.Remove(i, 1);

                if (i < selection)
                {
                    --selection;
                }
            }
            else if (pFilterMode == FilterMode.Numbers && !Char.IsDigit(text[i]))
            {
                text = text.Remove(i, 1);

                if (i < selection)
                {
                    --selection;
                }
            }
            else if (pFilterMode == FilterMode.Letters && !Char.IsLetter(text[i]))
            {
                text = text.Remove(i, 1);

                if (i < selection)
                {
                    --selection;
                }
            }
            //仅数字字母
            else if (pFilterMode == FilterMode.AlpNum && !Char.IsLetterOrDigit(text[i]))
            {
                text = text.Remove(i, 1);

                if (i < selection)
                {
                    --selection;
                }
            }
        }

        return text;
    }
    private string FilterString(string text)
    {
        // Starting the caret at the end satisfies the overload's signature, and the adjusted value
        // is thrown away.
        int selection = text.Length;
        return FilterString(text, ref selection);
    }

    public enum FilterMode
    {
        Letters,    //仅字母
        Numbers,    //仅数字
        AlpNum,  //字母和数字
        All //所有字符
    }
}
