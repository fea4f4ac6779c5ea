/*
 * Reveals a string in the object's UI Text one letter at a time at lettersPerSecond of scaled
 * time, and tells the documents manager once the whole string is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypeWriter : MonoBehaviour
{
    [Header("Writing")]
    public float lettersPerSecond = 40f;
    string _text;
    float _letters;
    bool _writing;

    void Update()
    {
        if (_writing)
        {
            _letters += lettersPerSecond * Time.deltaTime;
            // At 40 letters per second, a 0.05 s frame adds two letters.
            int shown = Mathf.Min((int)_letters, _text.Length);
            GetComponent<Text>().text = _text.Substring(0, shown);

            if (shown == _text.Length)
            {
                _writing = false;
                Managers.documentsManager.DocumentWritten();
            }
        }
    }

    //Escribe el texto letra a letra, sustituyendo al que se esté escribiendo
    public void WriteText(string text)
    {
        _text = text;
        _letters = 0;
        _writing = true;
        GetComponent<Text>().text = "";
    }
}
