/*
 * Animates a UILabel from a start number to a target number over a given time, showing whole
 * numbers truncated toward zero, and calls a callback when done. StartCountLabel stores the
 * settings, finds a label if none is set, and starts the Clock coroutine, which interpolates
 * linearly each frame until the elapsed unpaused time reaches TimeTotal.
 */
using UnityEngine;
using System.Collections;
public class UICountLabel : MonoBehaviour {

    public delegate void CountLabelCallBack(UICountLabel uiCountLabel);

    GameObject _targetLabel;
    float _timeTotal = 0.0f;
    float _startNum = 0;
    float _maxNum = 0;
    float _currentCount = 0;
    float _countSpeed = 1.0f;   //计数速度(单位：秒)
    UILabel _targetUILabel;
    bool _pauseCounter = false;

    bool _IsNegative = false;
    CountLabelCallBack OnCountFinish;

    public GameObject TargetLabel
    {
        get
        {
            return _targetLabel;
        }
        set
        {
            this._targetLabel = value;
            this._targetUILabel = value != null ? value.GetComponent<UILabel>() : null;
        }
    }

    public float TimeTotal
    {
        get
        {
            return _timeTotal;
        }
        set
        {
            this._timeTotal = value;
        }
    }

    public bool PauseCounter
    {
        get
        {
            return _pauseCounter;
        }
        set
        {
            this._pauseCounter = value;
        }
    }

    public float MaxNum
    {
        get
        {
            return this._maxNum;
        }
    }

    void Start()
    {
        if (this._targetLabel==null)
        {
            GetComponent();
        }
    }

    /// <summary>
    /// 开始计数
    /// </summary>
    public void StartCountLabel(float startNum,float maxNum,float timeTotal,CountLabelCallBack onFinish)
    {
        this._startNum = startNum;
        this._maxNum = maxNum;
        this._timeTotal = timeTotal;
        this._pauseCounter = false;
        this.OnCountFinish = onFinish;
        if (this._targetLabel==null)
        {
            GetComponent();
        }
        StartCount();
    }

    public void StartCountLabel(int startNum, int maxNum, float timeTotal, CountLabelCallBack onFinish)
    {
        this._startNum = startNum;
        this._maxNum = maxNum;
        this._timeTotal = timeTotal;
        this._pauseCounter = false;
        this.OnCountFinish = onFinish;
        if (this._targetLabel == null)
        {
            GetComponent();
        }
        StartCount();
    }

    /// <summary>
    /// Stops the count without calling OnCountFinish; only onStopFinish runs.
    /// </summary>
    public void StopCountLabel(CountLabelCallBack onStopFinish)
    {
        StopAllCoroutines();
        if (onStopFinish!=null)
        {
            onStopFinish(this);
        }
    }

    void StartCount()
    {
        // Without a label nothing starts, and OnCountFinish is never called.
        if(_targetLabel!=null&&_targetUILabel!=null)
        {
            _targetUILabel.text = ((int)_startNum).ToString();
            _currentCount = _startNum;
            StartCoroutine(Clock());
        }
    }

    IEnumerator Clock()
    {
        // timePassed grows only on unpaused frames, so pausing stretches the count instead of
        // skipping ahead.
        float timePassed = 0;
        do
        {
            if (_pauseCounter==false)
            {
                CountAndPrint(timePassed);
                timePassed += Time.deltaTime;
            }
            yield return null;
        } while (timePassed < _timeTotal);

        // The last step uses the full time so the label ends exactly on maxNum, whatever the frame
        // timing.
        CountAndPrint(_timeTotal);
        CountEnd();
    }

    void CountAndPrint(float timePassed)
    {
        float curPercent = Mathf.Clamp01(timePassed / _timeTotal);
        // Linear interpolation: start 0, max 100, total 2 s and 0.5 s passed give 25. A value such
        // as 99.6 shows as 99.
        _currentCount = _startNum + (_maxNum - _startNum) * curPercent;
        if (_targetUILabel != null)
        {
            _targetUILabel.text = ((int)_currentCount).ToString();
        }
        
    }

     void CountEnd()
    {
        if (OnCountFinish!=null)
        {
            OnCountFinish(this);
        }
    }

    void GetComponent()
    {
        // GetComponentInChildren also searches this object itself, so a UILabel here is found
        // before any on a child.
        _targetLabel = gameObject.GetComponentInChildren<UILabel>().gameObject;
        _targetUILabel = _targetLabel.GetComponent<UILabel>();
    }


}
