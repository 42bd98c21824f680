/*
 * A Unity component that plays Spine animations on the skeleton that SkeletonRenderer sets up, and
 * advances them every frame. Awake builds the skeleton either synchronously or through ResetAsync,
 * depending on _asyncMode. Reset or ResetAsync then creates the AnimationState, starts the
 * serialized _animationName on track 0, and sets isInitialized and raises onInitialized. Play and
 * PlayWithDuration record the current name, the loop flag and a speed multiplier, which Update
 * folds into each frame's delta. Update advances the skeleton and the state, applies the pose, and
 * raises the bone events around the world-transform passes. Pause stops Update from advancing, and
 * OnDestroy detaches the state's event handlers.
 */
using System;
using Spine;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Spine/SkeletonAnimation")]
public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation
{
    public bool ignoreTimeScale;
    public bool loop;
    public Spine.AnimationState state;
    private bool _isPaused = false;
    [SerializeField]
    private bool _asyncMode = false;
    private bool _isInitialized = false;

    public Action onInitialized;

    public event UpdateBonesDelegate UpdateLocal
    {
        add { _UpdateLocal += value; }
        remove { _UpdateLocal -= value; }
    }

    public event UpdateBonesDelegate UpdateWorld
    {
        add { _UpdateWorld += value; }
        remove { _UpdateWorld -= value; }
    }

    public event UpdateBonesDelegate UpdateComplete
    {
        add { _UpdateComplete += value; }
        remove { _UpdateComplete -= value; }
    }

    protected event UpdateBonesDelegate _UpdateLocal, _UpdateWorld, _UpdateComplete;

    public Skeleton Skeleton
    {
        get { return skeleton; }
    }

    public bool isInitialized
    {
        get { return _isInitialized; }
    }

    public bool asyncMode
    {
        get { return _asyncMode; }
        set { _asyncMode = value; }
    }
    
    public override void Awake()
    {
        // Setup runs in play mode, or in edit mode only while the mesh filter has no shared mesh
        // yet, so an already built mesh is not rebuilt in the editor.
        if (GetComponent<MeshFilter>().sharedMesh == null || Application.isPlaying)
        {
            if (!_asyncMode)
            {
                base.Awake();
                _isInitialized = true;
                if (onInitialized != null)
                    onInitialized();
            }
            else
            {
                // The initialized flag and callback wait for the asynchronous build to finish
                // rather than being set at once.
                ResetAsync(() =>
                {
                    _isInitialized = true;
                    if (onInitialized != null)
                        onInitialized();
                });
            }
        }
    }

    [SerializeField]
    private string _animationName;

    public string AnimationName
    {
        get
        {
            TrackEntry entry = state.GetCurrent(0);
            return entry == null ? null : entry.Animation.Name;
        }
        set
        {
            // Assigning the same name again does nothing, so the animation already on track 0 is
            // not restarted.
            if (_animationName == value)
                return;
            _animationName = value;
            // With no state yet, only the name is stored; Reset later plays it on track 0.
            if (state != null)
            {
                if (value == null || value.Length == 0)
                    state.ClearTrack(0);
                else
                    state.SetAnimation(0, value, loop);
            }
        }
    }

    private string _currentAniName;
    public string currentAniName
    {
        get { return _currentAniName; }
    }

    public float timeScale = 1.0f;
    /// <summary>
    /// Multiplier applied in Update on top of timeScale; PlayWithDuration derives it from a target
    /// duration.
    /// </summary>
    private float _playSpeed = 1.0f;
    public float currentAniDuration
    {
        get { return GetDuration(_currentAniName); }
    }
    
    public void Play(string aniName, bool isLoop, float speed = 1.0f, int trackIndex = 0)
    {
        loop = isLoop;
        // The speed is stored before the early return, so calling Play again with the same looping
        // name changes only its speed.
        _playSpeed = speed;
        if (loop == true)
        {
            // A loop that is already playing under this name is left running instead of being
            // restarted, while non-looping calls always restart.
            if (_currentAniName == aniName)
                return;
            _currentAniName = aniName;
            if (state != null)
            {
                state.SetAnimation(trackIndex, aniName, loop);
            }
        }
        else
        {
            _currentAniName = aniName;
            if (state != null)
            {
                state.SetAnimation(trackIndex, aniName, loop);
            }
        }
        
    }
    
    public void PlayWithDuration(string aniName, bool isLoop, float duration, int trackIndex = 0)
    {
        loop = isLoop;
        float animationDuration = GetDuration(aniName);
        // The play speed is the natural length divided by the wanted one: a 2 s animation asked to
        // last 0.5 s gets speed 4. An unknown name returns 0 here and keeps the previous speed.
        if (animationDuration > 0)
        {
            _playSpeed = (float) (animationDuration * 1.0 / duration);
        }
        if (loop)
        {
            if (_currentAniName == aniName)
                return;
            _currentAniName = aniName;
            if (state != null)
            {
                state.SetAnimation(trackIndex, aniName, loop);
            }
        }
        else
        {
            _currentAniName = aniName;
            if (state != null)
            {
                state.SetAnimation(trackIndex, aniName, loop);
            }
        }
    }

    public float GetDuration(string aniName)
    {
        Spine.Animation aniData = state.Data.SkeletonData.FindAnimation(aniName);
        if (aniData != null)
        {
            return aniData.Duration;
        }
        // A missing animation is logged and reported as zero length rather than thrown.
        Debug.LogError("Can't find animation && aniName = " + aniName);
        return 0f;
    }

    public void Stop()
    {
        // Going through the setter clears track 0 when a name was set; ClearTracks below then
        // empties every other track.
        AnimationName = string.Empty;
        _currentAniName = string.Empty;
        if (state != null)
        {
            state.ClearTracks();
        }
    }
    
    public void Pause()
    {
        _isPaused = true;
    }

    public void Resume()
    {
        _isPaused = false;
    }

    public override void Reset()
    {
        base.Reset();
        if (!valid)
            return;
        state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
        if (_animationName != null && _animationName.Length > 0)
        {
            state.SetAnimation(0, _animationName, loop);
            // A zero step applies the first frame's pose right away without advancing time.
            Update(0);
        }
    }

    public override void ResetAsync(System.Action onComplete)
    {
        base.ResetAsync(() =>
        {
            if (!valid)
            {
                // The callback also runs when the data is invalid, so Awake still marks the
                // component initialized.
                onComplete();
                return;
            }
            
            state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (_animationName != null && _animationName.Length > 0)
            {
                state.SetAnimation(0, _animationName, loop);
                Update(0);
            }
            onComplete();
        });
    }
    
    public virtual void Update()
    {
        Update(Time.deltaTime);
    }

    public virtual void Update(float deltaTime)
    {
        // While paused, neither the time nor the pose advances.
        if (_isPaused)
            return;
        if (!valid)
            return;
        if (ignoreTimeScale)
        {
            // Unscaled mode discards the passed delta and timeScale; only the play speed scales
            // it. With a 0.016 s frame, timeScale 0.5 and speed 2, the step is 0.032 s here, but
            // 0.016 s in the scaled branch.
            deltaTime = Time.unscaledDeltaTime;
            deltaTime *= _playSpeed;
        }
        else
        {
            deltaTime *= timeScale * _playSpeed;
        }
    
        skeleton.Update(deltaTime);
    
        state.Update(deltaTime);
        state.Apply(skeleton);

        // UpdateLocal handlers see the animated local pose before world transforms are computed,
        // so their bone changes feed into them.
        if (_UpdateLocal != null)
            _UpdateLocal(this);
            
        skeleton.UpdateWorldTransform();

        if (_UpdateWorld != null)
        {
            _UpdateWorld(this);
            // World transforms are computed a second time only when handlers exist, because those
            // handlers may have moved bones.
            skeleton.UpdateWorldTransform();
        }

        if (_UpdateComplete != null)
            _UpdateComplete(this);
    }
    
    
    public Color color
    {
        get
        {
            if (skeleton != null)
            {
                return skeleton.GetColor();
            }
            return Color.white;
        }
        set
        {
            if (skeleton != null)
            {
                skeleton.SetColor(value);
            }
        }
    }
    
    public float alpha
    {
        get
        {
            return skeleton.GetAlpha();
        }
        set
        {
            if (skeleton != null)
            {
                skeleton.SetAlpha(value);
            }
        }
    }
    
    public Color colorWithoutAlpha
    {
        get
        {
            Color color = skeleton.GetColor();
            // Constructing the colour from three channels sets alpha to 1.
            return new Color(color.r, color.g, color.b);
        }
        set
        {
            if (skeleton != null)
            {
                skeleton.SetColorWithoutAlpha(value);
            }
        }
    }

    /// <summary>
    /// 获取动画内指定名字的事件数量
    /// </summary>
    /// <param name="aniName">aniName动画的名字</param>
    /// <param name="eventName">动画里某事件的名字</param>
    /// <returns>指定名字的事件数量</returns>
    public int GetEventCount(string aniName, string eventName)
    {
        Spine.Animation aniData = state.Data.SkeletonData.FindAnimation(aniName);
        if (aniData != null)
        {
            int aniEventCount = 0;
            foreach (var aniLine in aniData.Timelines)
            {
                // Only timelines whose exact type is EventTimeline are counted. Each key whose
                // event data name matches adds one, so three "hit" keys give 3.
                if (aniLine.GetType() == typeof(Spine.EventTimeline))
                {
                    Spine.EventTimeline aniLineEvent = (Spine.EventTimeline)aniLine;
                    for (int index = 0; index < aniLineEvent.Events.Length; index++)
                    {
                        Spine.Event aniLineEventEvent = aniLineEvent.Events[index];
                        if (aniLineEventEvent.Data.Name == eventName)
                        {
                            aniEventCount++;
                        }
                    }
                }
            }
            return aniEventCount;
        }
        Debug.LogError("Can't find animation && aniName = " + aniName);
        return 0;
    }

    private void OnDestroy()
    {
        if (state != null)
        {
            // Clearing the state's handlers drops its references to listeners once the component
            // is destroyed.
            state.Complete = null;
            state.Event = null;
            state.End = null;
            state.Start = null;
        }

        onInitialized = null;
    }
}
