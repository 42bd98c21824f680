/*
 * Reveals the Text component's content one character at a time with a coroutine. Starting a print
 * captures the current text and clears it, then appends characters at charPerSeconds, skipping the
 * wait after spaces when skipSpace is set. onPrintEnd fires when the last character is out, or
 * when StopPrint cuts printing short, which also restores the full text. Disabling the component
 * or object calls StopPrint.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]

/// <summary>
/// print text component for UI 
/// </summary>
public class TextPrinter : MonoBehaviour
{
    [SerializeField]
    bool _autoPrint;

    string _text;
    int _currentIndex;
    bool _printing;

    const char SPACE = ' ';
    
    [SerializeField]
    float _charPerSeconds = 1;

    [SerializeField]
    bool _skipSpace = true;

    [SerializeField]
    UnityEvent _onPrintEnd = new UnityEvent();
    public UnityEvent onPrintEnd
    { 
        get { return _onPrintEnd; }
    }

    void Start()
    {
        if(autoPrint)
        {
            StartPrint();
        }
    }

    public void StartPrint()
    {
        if (isPrinting)
        {
            Debug.LogWarning("Is Printing now! Stop first!");
            return;
        }
        // Coroutines cannot start on an inactive object, so the object is activated first.
        gameObject.SetActive(true);
        StartCoroutine(CreatePrintCoroutine());  
    }

    /// <summary>
    /// print the text specified
    /// </summary>
    public void StartPrint(string  text)
    {
        if(isPrinting)
        {
            Debug.LogWarning ("Is Printing now! Stop first!" );
            return;
        }
        GetComponent<Text>().text = text;
        StartPrint();
    }

    public bool autoPrint
    {
        get
        {
            return _autoPrint;
        }

        set
        {
            _autoPrint = value;
        }
    }

    public float charPerSeconds
    {
        get { return _charPerSeconds; }
        set
        {
            if (value <= 0)
            {
                Debug.LogError("Can not set charPerSeconds <= 0");
                return;
            }
            _charPerSeconds = value;
        }
    }

    IEnumerator CreatePrintCoroutine()
    {
        // Guards the serialized value, which the property setter's check does not cover.
        if (_charPerSeconds <= 0)
        {
            yield break;
        }

        Text text = GetComponent<Text>();
        _text = text.text;
        text.text = string.Empty;

        // Empty text ends without firing onPrintEnd and without setting isPrinting.
        if (string.IsNullOrEmpty(_text))
        {
            yield break;
        }

        _printing = true;
        _currentIndex = 0;

        // Example: 4 chars per second waits 0.25 s per character. With skipSpace, "a b" waits
        // after a and after b only, about 0.5 s in all, before onPrintEnd.
        float time = 1f / _charPerSeconds;
        WaitForSeconds waitForSeconds = new WaitForSeconds(time);

        while (_currentIndex < _text.Length)
        {
            char c = _text[_currentIndex++];
            text.text += c;

            if(!_skipSpace || c!= SPACE)
            {
                yield return waitForSeconds;
            }
        }
        _printing = false;

        onPrintEnd.Invoke();
    }

    public bool isPrinting
    {
        get
        {
            return _printing;
        }
    }

    public void StopPrint()
    {
        // Does nothing when idle, so OnDisable after a finished print does not fire onPrintEnd
        // again.
        if (!_printing)
        {
            return;
        }

        _printing = false;
        Text text = GetComponent<Text>();
        text.text = _text;
        StopAllCoroutines();

        onPrintEnd.Invoke();
    }

    void OnDisable()
    {
        StopPrint();
    }

    void OnDestroy()
    {
        _onPrintEnd = null;
    }


}
