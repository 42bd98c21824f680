/*
 * Simulates and draws a 2D particle effect as a UI graphic. While playing, Update advances a clock
 * each frame. UpdateDelta asks the emitter how many particles are due, and CreateParticle places
 * each one using a ray from the shape module and start values from the initial module. Every live
 * particle then steps its position, size, colour and rotation, and expired particles go to a free
 * list that RequestParticle reuses. SetAllDirty makes Unity rebuild the mesh, and OnPopulateMesh
 * turns each particle into a sprite mesh or a quad, using static vertex and index buffers shared
 * by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIParticleSystem : MaskableGraphic
{

    /// <summary>
    /// Chooses the space particle positions and velocities are stored in: Local keeps this
    /// graphic's space, World converts to world coordinates at spawn and back when drawn, and
    /// Custom uses the local space of customSimulationSpace.
    /// </summary>
    public enum SimulationSpace
    {
        Local,
        World,
        Custom
    }
    /// <summary>
    /// 发射器形状类型
    /// </summary>
    public enum EmitShapeType
    {
        /// <summary>
        /// 半径
        /// </summary>
        Circle,

        /// <summary>
        /// 直线
        /// </summary>
        Line,
    }

    /// <summary>
    /// Picks how MinMaxGradient evaluates: Gradient reads only the max gradient, and the other mode
    /// blends the min and max gradients by the per-particle lerp value.
    /// </summary>
    public enum GradientMode
    {
        Gradient,
        RandomBetweenTwoGradient,
    }


    [SerializeField]
    private bool _GPUMode = false;

    public bool GPUMode
    {
        get
        {
            return _GPUMode;
        }
    }

    /// <summary>
    /// Holds the start settings; each Eval method draws a fresh UnityEngine.Random value, so in a
    /// random-between mode every particle gets its own point between min and max.
    /// </summary>
    [Serializable]
    public class InitialModule : UIParticleSystemModule
    {
        [SerializeField]
        private bool _prewarm;

        [SerializeField]
        private SimulationSpace _simulationSpace;
        [SerializeField] private Transform _customSimulationSpace;
        [SerializeField]
        private float _duration = 5;
        [SerializeField]
        private bool _looping = true;

        [SerializeField]
        private int _maxParticles = 100;

        [SerializeField]
        private MinMaxVector2Curve _startSize = new MinMaxVector2Curve(5);

        //开始旋转
        [SerializeField]
        private MinMaxVector3Curve _startRotation = new MinMaxVector3Curve();

        [SerializeField]
        private MinMaxCurve _startSpeed = new MinMaxCurve(5);

        //开始生命周期
        [SerializeField]
        private MinMaxCurve _startLiftTime = new MinMaxCurve(5);

        [SerializeField]
        private bool _playOnAwake = true;



        #region new functions
        /// <summary>
        /// 播放时间
        /// </summary>
        public float duration
        {
            get
            {
                return _duration;
            }
        }

        public bool looping
        {
            get
            {
                return _looping;
            }
        }

        public bool prewarm
        {
            get
            {
                return _prewarm;
            }
        }

        public bool playOnAwake
        {
            get
            {
                return _playOnAwake;
            }
        }

        /// <summary>
        /// 最大粒子数量
        /// </summary>
        public int maxParticles
        {
            get
            {
                return _maxParticles;
            }
        }

        public MinMaxCurve startSpeed
        {
            get
            {
                return _startSpeed;
            }
        }

        /// <summary>
        /// 粒子的开始速度
        /// </summary>
        public float EvalStartSpeed(float time)
        {
            return startSpeed.Eval(time, UnityEngine.Random.value);
        }

        public MinMaxVector2Curve startSize
        {
            get
            {
                return _startSize;
            }
        }

        /// <summary>
        /// 粒子的开始大小
        /// </summary>
        public Vector2 EvalStartSize(float time)
        {
            return startSize.Eval(time, UnityEngine.Random.value);
        }

        public float EvalStartLifeTime(float time)
        {
            return _startLiftTime.Eval(time, UnityEngine.Random.value);
        }

        /// <summary>
        /// Without separate axes, only the X curve is used and becomes a rotation about Z, the axis
        /// that shows in a flat UI; an evaluated 45 gives Euler (0, 0, 45).
        /// </summary>
        public Vector3 EvalStartRotation(float time)
        {
            if (_startRotation.separateAxes)
            {
                return _startRotation.Eval(time, UnityEngine.Random.value);
            }
            var rotation = _startRotation.Eval(time, UnityEngine.Random.value);
            return new Vector3(0, 0, rotation.x);
        }

        public SimulationSpace simulationSpace
        {
            get
            {
                return _simulationSpace;
            }
        }

        public Transform customSimulationSpace
        {
            get
            {
                return _customSimulationSpace;
            }
        }
        #endregion

    }
    /// <summary>
    /// A pooled particle whose state is reset by Setup. Update reads the owning system's lifetime
    /// modules, so particleSystem must be assigned after Setup and before the first Update.
    /// </summary>
    public class Particle
    {

        public UIParticleSystem particleSystem { get; set; }

        private Vector2 _velocity;
        private Quaternion _rotation;
        private Vector2 _position;
        private Vector2 _startSize;
        private Vector2 _size;
        /// <summary>
        /// These random points are chosen on the first Update and kept for the particle's whole
        /// life, so each particle follows one fixed blend between the min and max curves.
        /// </summary>
        private float _sizeOverLifeTimeLerp;
        private float _rotationOverLifeTimeLerp;
        private float _colorOverLifeTimeLerp;
        /// <summary>
        /// Takes a Vector3 position but keeps only X and Y; rotation is in Euler degrees. Clearing
        /// color to null makes FillParticle use the graphic's colour alone until the colour module
        /// sets one.
        /// </summary>
        public void Setup(Vector3 position, Vector3 rotation, Vector2 velocity,
            Vector2 startSize, float lifeTime)
        {
            _position = position;
            _rotation = Quaternion.Euler(rotation);
            _velocity = velocity;
            _startSize = startSize;
            _size = startSize;
            _sizeOverLifeTimeLerp = 0;
            _rotationOverLifeTimeLerp = 0;
            _colorOverLifeTimeLerp = 0;
            particleSystem = null;
            this.lifeTime = lifeTime;
            age = 0;
            color = null;
        }

        public Vector2 velocity
        {
            get
            {
                return _velocity;
            }
            set
            {
                _velocity = value;
            }
        }

        //生命周期
        public float lifeTime { get; set; }
        //当前年龄
        public float age { get; set; }

        public Color? color { get; set; }

        public Vector2 startSize
        {
            get
            {
                return _startSize;
            }
            // Setting the start size also resets the current size, which the size module later
            // recomputes as startSize scaled per axis.
            set
            {
                _startSize = value;
                _size = value;
            }
        }
        public Vector2 size
        {
            get
            {
                return _size;
            }
        }

        /// <summary>
        /// Rotates about the particle's own origin first and then translates, so quad and sprite
        /// corners spin around the particle centre.
        /// </summary>
        public Matrix4x4 matrix
        {
            get
            {
                return Matrix4x4.Translate(_position) *
                       Matrix4x4.TRS(Vector3.zero, _rotation, Vector3.one);
            }
        }

        public Vector2 position
        {
            get
            {
                return _position;
            }
        }

        /// <summary>
        /// Divides the four components by their length to keep the rotation a unit quaternion,
        /// because repeated per-frame multiplication lets rounding error build up.
        /// </summary>
        private static void NormalizeQuaternion(ref Quaternion q)
        {
            float sum = 0;
            for (int i = 0; i < 4; ++i)
                sum += q[i] * q[i];

            float magnitudeInverse = 1 / Mathf.Sqrt(sum);

            for (int i = 0; i < 4; ++i)
                q[i] *= magnitudeInverse;
        }
        /// <summary>
        /// Moves the particle, then applies the enabled lifetime modules with t set to age over
        /// lifeTime, taken before this step's age increase. The first call therefore sees t of 0
        /// and picks the random lerp values. Example: lifeTime 2 and age 0.5 give t 0.25.
        /// </summary>
        public void Update(float deltaTime)
        {
            _position += _velocity * deltaTime;
            float t = age / lifeTime;

            if (particleSystem._sizeOverLifeTime.enabled)
            {
                if (t == 0)
                {
                    _sizeOverLifeTimeLerp = UnityEngine.Random.value;
                }
                // The size module output is a multiplier: startSize (10, 10) with an evaluated
                // (0.5, 2) gives (5, 20).
                _size = Vector2.Scale(startSize, particleSystem._sizeOverLifeTime.Eval(t, _sizeOverLifeTimeLerp));
            }

            if (particleSystem._colorOverLifeTime.enabled)
            {
                if (t == 0)
                {
                    _colorOverLifeTimeLerp = UnityEngine.Random.value;
                }
                color = particleSystem._colorOverLifeTime.Eval(t, _colorOverLifeTimeLerp);
            }

            if (particleSystem._rotationOverLifeTime.enabled)
            {
                if (t == 0)
                {
                    _rotationOverLifeTimeLerp = UnityEngine.Random.value;
                }
                var vector = particleSystem._rotationOverLifeTime.Eval(t, _rotationOverLifeTimeLerp);
                // The evaluated angular velocity is in degrees per second, so the step is scaled by
                // deltaTime.
                _rotation *= Quaternion.Euler(vector.x * deltaTime, vector.y * deltaTime, vector.z * deltaTime);
                NormalizeQuaternion(ref _rotation);
            }

            // Age grows after the modules have run, so isExpired becomes true at the end of the
            // step in which age reaches lifeTime.
            age += deltaTime;
        }

        public bool isExpired
        {
            get
            {
                return age >= lifeTime;
            }
        }
    }

    /// <summary>
    /// A float that is a constant, a curve over normalised time, or a random blend between two
    /// constants or two curves, chosen by _curveMode.
    /// </summary>
    [Serializable]
    public class MinMaxCurve
    {

        [SerializeField]
        private AnimationCurve _minCurve;

        //Max 在转换为Multi阶段模式时存储着Constant模式的值
        [SerializeField]
        private AnimationCurve _maxCurve;

        [SerializeField]
        private float _min;
        //Max在Multi和Constant两种模式下都会存储着曲线或者着值
        [SerializeField]
        private float _max;

        [SerializeField]
        private CurveMode _curveMode = CurveMode.Constant;



        #region new functions

        public MinMaxCurve()
        {

        }

        /// <summary>
        /// Sets only the max value, which is what Constant mode returns; the other fields keep
        /// their defaults.
        /// </summary>
        public MinMaxCurve(float constant)
        {
            _max = constant;
        }
        /// <summary>
        /// 计算曲线的图
        /// </summary>
        /// <param name="t">目前的百分比</param>
        /// <param name="lerp">中间插座值</param>
        public float Eval(float t, float lerp)
        {
            // Constant returns _max and ignores both arguments, and Curve ignores lerp. The random
            // modes blend min to max by lerp: RandomBetweenTwoConstant with 2 and 6 and a lerp of
            // 0.25 gives 3. Any other mode value throws.
            if (_curveMode == CurveMode.Constant)
            {
                return _max;
            }
            if (_curveMode == CurveMode.Curve)
            {
                return this._maxCurve.Evaluate(t);
            }
            if (_curveMode == CurveMode.RandomBetweenTwoConstant)
            {
                return Mathf.Lerp(_min, _max, lerp);
            }
            if (_curveMode == CurveMode.RandomBetweenTwoCurve)
            {
                float min = _minCurve.Evaluate(t);
                float max = _maxCurve.Evaluate(t);
                return Mathf.Lerp(min, max, lerp);
            }
            throw new Exception("Unknown curve Mode :" + _curveMode);
        }

        /// <summary>
        /// 计算曲线的图，以最大值
        /// </summary>
        public float Eval(float time)
        {
            // A lerp of 1 makes both random modes return their max side.
            return Eval(time, 1);
        }
        #endregion
    }


    /// <summary>
    /// Colour counterpart of MinMaxCurve; Gradient mode reads only _maxGradient.
    /// </summary>
    [Serializable]
    public class MinMaxGradient
    {
        [SerializeField]
        private GradientMode _mode;

        [SerializeField]
        private Gradient _minGradient;

        [SerializeField]
        private Gradient _maxGradient;

        public MinMaxGradient()
        {

        }

        public Color Eval(float t, float lerp = 1)
        {
            if (_mode == GradientMode.Gradient)
            {
                return _maxGradient.Evaluate(t);
            }
            // Every mode other than Gradient blends the two gradients; a lerp of 0.5 gives the
            // midpoint colour at t.
            Color minCol = _minGradient.Evaluate(t);
            Color maxCol = _maxGradient.Evaluate(t);

            return Color.Lerp(minCol, maxCol, lerp);
        }
    }

    /// <summary>
    /// How LineEmitShape moves the spawn point along the line: a fresh random point, a sweep that
    /// wraps, or a sweep that goes back and forth.
    /// </summary>
    public enum RadiusMode
    {
        /// <summary>
        /// 半径随机
        /// </summary>
        Random,
        Loop,
        PingPong,
    }
    /// <summary>
    /// How CircleEmitShape picks the spawn angle, with the same three choices as RadiusMode.
    /// </summary>
    public enum ArcMode
    {
        /// <summary>
        ///  随机整个弧度，持续时间模式根据开始速度设置闭环
        /// </summary>
        Random,
        Loop,
        PingPong,
    }

    /// <summary>
    /// Base holding each module's on/off switch; the system checks enabled on the shape, emitter
    /// and three lifetime modules before using them.
    /// </summary>
    public class UIParticleSystemModule
    {
        [SerializeField]
        private bool _enabled;

        public bool enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }
    }

    /// <summary>
    /// Two curves that yield a Vector2; unless _separateAxes is set, Y copies X so sizes stay
    /// uniform.
    /// </summary>
    [Serializable]
    public class MinMaxVector2Curve
    {
        [SerializeField]
        private bool _separateAxes;

        [SerializeField]
        private MinMaxCurve _valueX;

        [SerializeField]
        private MinMaxCurve _valueY;

        public MinMaxVector2Curve()
        {
        }
        /// <summary>
        /// Makes both axes the given constant; the initial module uses this for its default start
        /// size of 5.
        /// </summary>
        public MinMaxVector2Curve(float value)
        {
            _valueX = new MinMaxCurve(value);
            _valueY = new MinMaxCurve(value);
        }

        /// <summary>
        /// 计算曲线的图
        /// </summary>
        /// <param name="t">目前的百分比</param>
        /// <param name="lerp">中间插座值</param>
        public Vector2 Eval(float t, float lerp)
        {
            var x = _valueX.Eval(t, lerp);
            var y = x;

            if (_separateAxes)
            {
                y = _valueY.Eval(t, lerp);
            }
            return new Vector2(x, y);
        }
    }
    /// <summary>
    /// Three-axis version of MinMaxVector2Curve; without separate axes, all three components copy
    /// X.
    /// </summary>
    [Serializable]
    public class MinMaxVector3Curve
    {
        [SerializeField]
        private bool _separateAxes;

        [SerializeField]
        private MinMaxCurve _valueX;

        [SerializeField]
        private MinMaxCurve _valueY;


        [SerializeField]
        private MinMaxCurve _valueZ;

        public MinMaxVector3Curve()
        {
        }

        public MinMaxVector3Curve(float value)
        {
            _valueX = new MinMaxCurve(value);
            _valueY = new MinMaxCurve(value);
            _valueZ = new MinMaxCurve(value);
        }


        public bool separateAxes
        {
            get
            {
                return _separateAxes;
            }
        }

        /// <summary>
        /// 计算曲线的图
        /// </summary>
        /// <param name="t">目前的百分比</param>
        /// <param name="lerp">中间插座值</param>
        public Vector3 Eval(float t, float lerp)
        {
            // All axes share the same lerp, so one random draw moves them together.
            var x = _valueX.Eval(t, lerp);
            var y = x;
            var z = x;
            if (_separateAxes)
            {
                y = _valueY.Eval(t, lerp);
                z = _valueZ.Eval(t, lerp);
            }
            return new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// 生命周期改变，以改变大小
    /// </summary>
    [Serializable]
    public class SizeOverLifeTime : UIParticleSystemModule
    {
        [SerializeField]
        private MinMaxVector2Curve _size;

        #region NEW functions
        public Vector2 Eval(float t, float lerp)
        {
            return _size.Eval(t, lerp);
        }
        #endregion

    }

    /// <summary>
    /// 生命周期内改变颜色
    /// </summary>
    [Serializable]
    public class ColorOverLifeTime : UIParticleSystemModule
    {
        [SerializeField]
        private MinMaxGradient _minMaxGradient;

        public Color Eval(float t, float lerp)
        {
            return _minMaxGradient.Eval(t, lerp);
        }
    }

    /// <summary>
    /// 生命周期内改变旋转
    /// </summary>
    [Serializable]
    public class RotationOverLifeTime : UIParticleSystemModule
    {
        //Separate Axes mode;
        [SerializeField]
        private MinMaxVector3Curve _angularVelocity;
        /// <summary>
        /// Without separate axes, the single value becomes angular speed about Z only, matching how
        /// start rotation is handled.
        /// </summary>
        public Vector3 Eval(float time, float lerp)
        {
            var value = _angularVelocity.Eval(time, lerp);
            if (_angularVelocity.separateAxes)
            {
                return value;
            }
            else
            {
                return new Vector3(0, 0, value.x);
            }
        }
    }

    public enum CurveMode
    {
        Constant,
        Curve,
        RandomBetweenTwoConstant,
        RandomBetweenTwoCurve,
    }

    /// <summary>
    /// Base for the spawn shapes; each concrete shape keeps its own sweep position between calls.
    /// </summary>
    public abstract class EmitShape
    {
        public abstract EmitShapeType shapeType { get; }
    }

    [Serializable]
    public class CircleEmitShape : EmitShape
    {
        public override EmitShapeType shapeType
        {
            get
            {
                return EmitShapeType.Circle;
            }
        }

        /// <summary>
        /// Current sweep angle in degrees for Loop and PingPong, carried from one spawn to the
        /// next.
        /// </summary>
        private float _spreadDeg;
        /// <summary>
        /// Builds a ray pointing outward at angle rad, starting at a random fraction of the radius
        /// along it. Example: rad 0, radius 10 and a random value of 0.3 give origin (3, 0) and
        /// direction (1, 0).
        /// </summary>
        private Ray2D CreateRay(float radius, float rad)
        {
            var dir = new Vector2()
            {
                x = Mathf.Cos(rad),
                y = Mathf.Sin(rad),
            };
            var origin = Vector2.Lerp(Vector2.zero, dir * radius, UnityEngine.Random.value);
            return new Ray2D(origin, dir);
        }

        /// <param name="spread">变化间差值</param>
        /// <param name="spreadSpeed">变化速度（1秒变化一次）</param>
        public Ray2D RandomRay(float deltaTime, ArcMode mode, float radius,
            float arc, float spread, float spreadSpeed)
        {
            // Random picks any angle from 0 up to arc degrees.
            if (mode == ArcMode.Random)
            {
                var rad = UnityEngine.Random.RandomRange(0, arc * Mathf.Deg2Rad);
                return CreateRay(radius, rad);
            }
            if (mode == ArcMode.Loop)
            {
                // spreadSpeed counts full turns per second, so a speed of 1 at a deltaTime of 0.1
                // adds 36 degrees.
                _spreadDeg += spreadSpeed * deltaTime * 360;
                if (_spreadDeg > arc)
                {
                    // Once the sweep passes the end of the arc, it wraps back, keeping the angle
                    // inside 0 to arc.
                    _spreadDeg = _spreadDeg % arc;
                }
                var deg = _spreadDeg;
                if (spread != 0)
                {
                    var spreadArc = arc * spread;
                    // Snaps the angle down to multiples of arc times spread. With arc 360 and
                    // spread 0.25 the step is 90, so 100 degrees becomes 90 and rays come from
                    // four fixed directions.
                    deg = ((int)(deg / spreadArc)) * spreadArc;
                }
                return CreateRay(radius, deg * Mathf.Deg2Rad);
            }
            if (mode == ArcMode.PingPong)
            {
                // _spreadDeg runs from 0 to twice the arc: the first half is used as is, and the
                // second half is mirrored so the angle comes back down. With arc 90, a value of
                // 120 gives 60. The angle is read before the sweep advances.
                float deg = 0;
                if (_spreadDeg < arc)
                {
                    deg = _spreadDeg;
                }
                else
                {
                    deg = 2 * arc - _spreadDeg;
                }
                _spreadDeg += spreadSpeed * deltaTime * 360;
                if (_spreadDeg > 2 * arc)
                {
                    _spreadDeg = _spreadDeg % (2 * arc);
                }
                if (spread != 0)
                {
                    var spreadArc = arc * spread;
                    deg = ((int)(deg / spreadArc)) * spreadArc;
                }
                return CreateRay(radius, deg * Mathf.Deg2Rad);
            }
            // Fallback for any other mode value, behaving like Random.
            var rad2 = UnityEngine.Random.RandomRange(0, arc * Mathf.Deg2Rad);
            return CreateRay(radius, rad2);
        }
    }

    /// <summary>
    /// Spawn points lie on a horizontal line from -radius to radius, and every ray points straight
    /// up.
    /// </summary>
    public class LineEmitShape : EmitShape
    {
        public override EmitShapeType shapeType
        {
            get
            {
                return EmitShapeType.Line;
            }
        }
        /// <summary>
        /// Distance travelled along the line for Loop and PingPong, kept between calls.
        /// </summary>
        private float _currentValue;
        /// <summary>
        /// The value passed in becomes the X of the origin; the direction is always up.
        /// </summary>
        private Ray2D CreateRay(float radius)
        {
            return new Ray2D()
            {
                origin = new Vector2(radius, 0),
                direction = Vector2.up
            };
        }

        /// <param name="spreadInterval">变化间差值</param>
        /// <param name="spreadSpeed">变化速度（1秒变化一次）</param>
        public Ray2D RandomRay(float deltaTime, RadiusMode mode, float radius,
            float spreadInterval, float spreadSpeed)
        {
            if (mode == RadiusMode.Random)
            {
                var radom = Mathf.Lerp(-radius, radius, UnityEngine.Random.value);
                return CreateRay(radom);
            }
            if (mode == RadiusMode.Loop)
            {
                // Here spreadSpeed is in line units per second, not turns. The value wraps within
                // 0 to twice the radius and is shifted by -radius. Example: radius 50, speed 20
                // and deltaTime 1 reach 120 on the sixth call, which wraps to 20 and gives a spawn
                // X of -30.
                _currentValue += spreadSpeed * deltaTime;
                if (_currentValue > 2 * radius)
                {
                    _currentValue = _currentValue % (2 * radius);
                }
                var res = _currentValue;
                // spreadInterval here is _spread used as an absolute step in line units; 0.5 snaps
                // positions down to multiples of 0.5.
                if (spreadInterval != 0)
                {
                    res = (int)(res / spreadInterval) * spreadInterval;
                }
                return CreateRay(res - radius);
            }
            if (mode == RadiusMode.PingPong)
            {
                // A full back-and-forth cycle is four radii long, and past two radii the position
                // is mirrored. With radius 50, a value of 150 gives 200 - 150 = 50, so the spawn X
                // is 0 on the way back.
                _currentValue += spreadSpeed * deltaTime;
                if (_currentValue > 4 * radius)
                {
                    _currentValue = _currentValue % (4 * radius);
                }
                var res = _currentValue;
                if (_currentValue > 2 * radius)
                {
                    res = 4 * radius - _currentValue;
                }
                if (spreadInterval != 0)
                {
                    res = (int)(res / spreadInterval) * spreadInterval;
                }
                return CreateRay(res - radius);
            }
            // Fallback for any other mode, giving an X between 0 and radius.
            return CreateRay(radius * UnityEngine.Random.value);
        }
    }

    /// <summary>
    /// Chooses the spawn shape and turns its settings into a ray per particle, optionally turning
    /// the direction by a random angle.
    /// </summary>
    [Serializable]
    public class EmitShapeModule : UIParticleSystemModule
    {
        #region Field
        //形状类别.
        [SerializeField]
        private EmitShapeType _type;

        [Range(0, 360)]
        [SerializeField]
        private float _arc = 360;

        [SerializeField]
        private ArcMode _arcMode = ArcMode.Random;

        /// <summary>
        /// Fraction of the arc used as the snapping step for circle sweeps; line sweeps use the
        /// same number as a step in line units.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        float _spread;

        /// <summary>
        /// Sweep speed: full turns per second for the circle, line units per second for the line.
        /// </summary>
        [SerializeField]
        float _spreadSpeed = 1;

        [SerializeField]
        private RadiusMode _radiusMode;


        /// <summary>
        /// 圆半径
        /// </summary>
        [SerializeField]
        private float _radius;

        /// <summary>
        /// 发射方向的随机角度
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        private float _randomDirection;

        #endregion

        /// <summary>
        /// Creates the shape helpers that hold the sweep positions. Their fields are private and
        /// unserialized, so each new module instance sweeps from 0.
        /// </summary>
        public EmitShapeModule()
        {
            _circleEmitShape = new CircleEmitShape();
            _lineEmitShape = new LineEmitShape();
        }



        public EmitShapeType shapeType
        {
            get
            {
                return _type;
            }
        }

        public float radius
        {
            get
            {
                return _radius;
            }
        }

        public float arc
        {
            get
            {
                return _arc;
            }
        }

        private CircleEmitShape _circleEmitShape;
        private LineEmitShape _lineEmitShape;

        /// <summary>
        /// Rotates v counter-clockwise by the given degrees using the standard 2D rotation formula.
        /// </summary>
        private static Vector2 Rotate(Vector2 v, float degrees)
        {
            float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

            float tx = v.x;
            float ty = v.y;
            v.x = (cos * tx) - (sin * ty);
            v.y = (sin * tx) + (cos * ty);
            return v;
        }

        private Ray2D ApplyRandomDirection(Ray2D ray)
        {
            if (_randomDirection == 0)
            {
                return ray;
            }
            // A setting of 1 allows up to ±180 degrees, and 0.5 allows ±90 around the shape's
            // direction.
            var deg = _randomDirection * 180;
            var rand = UnityEngine.Random.Range(-deg, deg);

            ray.direction = Rotate(ray.direction, rand);
            return ray;
        }
        /// <summary>
        /// Called once per spawned particle. deltaTime advances the Loop and PingPong sweeps, so
        /// spawning several particles in one frame moves the sweep once per particle.
        /// </summary>
        public Ray2D RandomRay(float deltaTime)
        {
            Ray2D ray;
            if (_type == EmitShapeType.Circle)
            {
                ray = _circleEmitShape.RandomRay(deltaTime, _arcMode, _radius, _arc, _spread, _spreadSpeed);
            }
            else if (_type == EmitShapeType.Line)
            {
                ray = _lineEmitShape.RandomRay(deltaTime, _radiusMode, _radius, _spread, _spreadSpeed);
            }
            else
            {
                // Any other shape type falls back to the line shape.
                ray = _lineEmitShape.RandomRay(deltaTime, _radiusMode, _radius, _spread, _spreadSpeed);
            }
            return ApplyRandomDirection(ray);
        }
    }

    /// <summary>
    /// A burst that fires between _min and _max particles once _time into a loop round, then again
    /// every _interval while the round lasts. It does this for _cycles rounds, or every round when
    /// _cycles is 0 or less.
    /// </summary>
    [Serializable]
    public class BurstUnit
    {
        [SerializeField]
        private float _time;

        [SerializeField]
        private int _min = 30;
        [SerializeField]
        private int _max = 30;

        [SerializeField]
        private int _cycles = 1;

        [SerializeField]
        private float _interval = 1;

        /// <summary>
        /// -1 marks that nothing has fired yet; Reset returns both fields to -1 so the first round
        /// starts fresh.
        /// </summary>
        private float _lastBurstTime = -1;


        private int _currentCycle = -1;


        public BurstUnit()
        {

        }
        public void Reset()
        {
            _lastBurstTime = -1;
            _currentCycle = -1;
        }

        /// <summary>
        /// 计算一个爆发罚册时间周期
        /// </summary>
        /// <param name="time">现在时间，不是百分比</param>
        public int EvalCount(float time, int round)
        {
            // time is the position inside the current round, not total time. Example with _time 1,
            // _interval 1 and _cycles 1: at 0.5 nothing fires; at 1.0 round 0 is new, so it fires;
            // at 1.5 only 0.5 has passed, so it returns 0; at 2.0 it fires again; in round 1 it
            // returns 0.
            if (time < _time)
            {
                return 0;
            }

            //如果不是重复的就返回
            // A limited burst fires only in the first _cycles loop rounds; 0 cycles repeats forever.
            if (_cycles > 0 && round >= _cycles)
            {
                return 0;
            }

            bool newRound = false;
            if (round > _currentCycle)
            {
                _currentCycle = round;
                _lastBurstTime = -1;
                newRound = true;
            }
            if ((time - _lastBurstTime >= _interval) || newRound)
            {
                // Integer Random.Range excludes its upper bound, hence the +1 so _max itself can
                // come out; with both set to 30 the result is always 30.
                var res = UnityEngine.Random.Range(_min, _max + 1);
                _lastBurstTime = time;
                return res;
            }
            return 0;
        }
    }

    /// <summary>
    /// Supplies emission counts: a steady per-second rate plus the sum of all bursts due at the
    /// given round time.
    /// </summary>
    [Serializable]
    public class EmitterModule : UIParticleSystemModule
    {
        #region field
        [Range(0, 100)]
        [SerializeField]
        private int _rateOverTime = 10;

        [SerializeField]
        private List<BurstUnit> _bursts = new List<BurstUnit>();
        #endregion

        #region new functions
        public EmitterModule()
        {

        }
        /// <summary>
        /// 每一秒生成的粒子数
        /// </summary>
        public int rateOverTime
        {
            get
            {
                return _rateOverTime;
            }
        }
        /// <summary>
        /// 爆发阶段数量
        /// </summary>
        public int burstCount
        {
            get
            {
                return _bursts.Count;
            }
        }

        public BurstUnit GetBurst(int index)
        {
            return _bursts[index];
        }

        /// <summary>
        /// Every burst is asked on every call because each one updates its own timing state.
        /// </summary>
        public int EvalBurstCount(float time, int round)
        {
            var count = 0;
            for (int i = 0; i < burstCount; i++)
            {
                count += GetBurst(i).EvalCount(time, round);
            }

            return count;
        }

        /// <summary>
        /// Rewinds every burst; Initlize calls this when play starts from a stopped state.
        /// </summary>
        public void Reset()
        {
            for (var i = 0; i < burstCount; i++)
            {
                GetBurst(i).Reset();
            }
        }
        #endregion
    }

    /// <summary>
    /// Supplies the sprite drawn for each particle and caches its mesh arrays; with no sprite, the
    /// system draws plain quads.
    /// </summary>
    [Serializable]
    public class RenderModule : UIParticleSystemModule
    {
        [SerializeField]
        private Sprite _sprite;

        private Vector2[] _uv;
        private Vector2[] _vertices;
        private ushort[] _triangles;
        public RenderModule()
        {

        }

        public Sprite sprite
        {
            get
            {
                return _sprite;
            }
            // Clears the caches so the next read takes the new sprite's mesh data.
            set
            {
                _sprite = value;
                _uv = null;
                _vertices = null;
                _triangles = null;
            }
        }
        public bool hasSprite
        {
            get
            {
                // Uses UnityEngine.Object's bool conversion, so a destroyed sprite also counts as
                // missing.
                return _sprite;
            }
        }
        public Vector2[] uv
        {
            get
            {
                if (_uv != null)
                {
                    return _uv;
                }
                // Read from the sprite on first use and reused until the sprite setter clears it.
                _uv = _sprite.uv;
                return _uv;
            }
        }
        public Vector2[] vertices
        {
            get
            {
                if (_vertices == null)
                {
                    _vertices = _sprite.vertices;
                }
                return _vertices;
            }
        }
        public ushort[] triangles
        {
            get
            {
                if (_triangles == null)
                {
                    _triangles = _sprite.triangles;
                }
                return _triangles;
            }
        }
    }

    #region Field

    private const string NAME_INITIALIZE = "UIParticleSystem.Initilize";
    private const string NAME_ONPOPULATEMESH = "UIParticleSystem.OnPopulateMesh";
    private const string NAME_WARM = "UIParticleSystem.Warm";
    private const string NAME_UPDATE = "UIParticleSystem.Update";

    /// <summary>
    /// Each module is serialized, so its settings come from the inspector; Particle.Update reads
    /// the three lifetime modules directly.
    /// </summary>
    [SerializeField]
    private InitialModule _initial = new InitialModule();

    [SerializeField]
    private EmitterModule _emitter = new EmitterModule();

    [SerializeField]
    private EmitShapeModule _shape = new EmitShapeModule();

    [SerializeField]
    private SizeOverLifeTime _sizeOverLifeTime = new SizeOverLifeTime();

    [SerializeField]
    private ColorOverLifeTime _colorOverLifeTime = new ColorOverLifeTime();

    [SerializeField]
    private RotationOverLifeTime _rotationOverLifeTime = new RotationOverLifeTime();

    [SerializeField]
    private RenderModule _renderer = new RenderModule();

    private bool _includeChildren = true;
    /// <summary>
    /// Fractional count of particles owed by the emitter; each whole unit spawns one particle, and
    /// the remainder carries over to later frames.
    /// </summary>
    private float _shouldCreateParticleCount;
    /// <summary>
    /// Pool of expired particles kept for reuse, so steady emission avoids new allocations.
    /// </summary>
    private List<Particle> _freeParticles = new List<Particle>();
    private List<Particle> _particles = new List<Particle>();
    private bool _isPlaying;
    /// <summary>
    /// Seconds simulated since play started from stopped; normalizedTime and loopRound are derived
    /// from it.
    /// </summary>
    private float _time;
    private bool _warmed;
    private bool _isStopped = true;
    #endregion

    /// <summary>
    /// Play calls this only when starting from stopped. It rewinds time, burst state and the
    /// accumulator, but leaves any live particles in place.
    /// </summary>
    private void Initlize()
    {
        _shouldCreateParticleCount = 0;
        _warmed = false;
        _time = 0;
        _emitter.Reset();
        // Only the initial capacity is capped at 500; the list still grows past it if maxParticles
        // is larger. It never drops below the particles still alive after Stop.
        _particles.Capacity = Mathf.Max(_particles.Count, _initial.maxParticles > 500 ? 500 : _initial.maxParticles);
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; here it renames the
    /// host GameObject.
    /// </summary>
    private void Reset()
    {
        base.gameObject.name = "UIParticleSystem";
    }

    /// <summary>
    /// Takes the last free particle so removal happens at the end of the list; the caller must run
    /// Setup because the particle keeps its old state.
    /// </summary>
    private Particle RequestParticle()
    {
        Particle particle = null;
        if (_freeParticles.Count == 0)
        {
            particle = new Particle();
        }
        else
        {
            particle = _freeParticles.Last();
            _freeParticles.RemoveAt(_freeParticles.Count - 1);
        }

        return particle;
    }

    private void ReleaseParticle(Particle pt)
    {
        _freeParticles.Add(pt);
    }
    /// <summary>
    /// From stopped, this rewinds the clock and bursts; from paused, it only resumes.
    /// </summary>
    public void Play()
    {
        if (_isStopped)
        {
            Initlize();
        }
        _isPlaying = true;
        _isStopped = false;
    }

    /// <summary>
    /// Halts time and emission and lets Warm run again on the next Play; live particles stay until
    /// Clear.
    /// </summary>
    public void Stop()
    {
        _isPlaying = false;
        _warmed = false;
        _isStopped = true;
    }

    public void Pause()
    {
        _isPlaying = false;
    }
    #region New function
    public bool isStopped
    {
        get
        {
            return _isStopped;
        }
    }
    public bool isPlaying
    {
        get
        {
            return _isPlaying;
        }
    }
    /// <summary>
    /// 总时间
    /// </summary>
    public float time
    {
        get
        {
            return _time;
        }
    }

    public float normalizedTime
    {
        get
        {
            // Position inside the current round, from 0 up to 1. Example: duration 5 and time 12
            // give 2 / 5 = 0.4.
            return (time % _initial.duration) / _initial.duration;
        }
    }

    public int loopRound
    {
        get
        {
            // Completed rounds, truncated; with duration 5 and time 12 this is 2.
            return (int)(time / _initial.duration);
        }
    }

    public int particleCount
    {
        get
        {
            return _particles.Count;
        }
    }

    /// <summary>
    /// When a sprite is set, its texture is returned so the UI material samples it; otherwise the
    /// Graphic default is used.
    /// </summary>
    public override Texture mainTexture
    {
        get
        {
            if (_renderer.sprite == null)
            {
                return base.mainTexture;
            }
            return _renderer.sprite.texture;
        }
    }

    public EmitShapeModule emitShapeModule
    {
        get
        {
            return _shape;
        }
    }
    #endregion



    /// <summary>
    /// Spawns one particle: it takes a ray from the shape module or a default upward one, converts
    /// it into the simulation space, evaluates start values at normalizedTime and adds the particle
    /// to the live list.
    /// </summary>
    private Particle CreateParticle(float deltaTime)
    {
        // With the shape module off, particles start at the centre and move straight up.
        Ray2D ray2D = new Ray2D(Vector2.zero, Vector2.up * 100);
        if (_shape.enabled)
        {
            ray2D = _shape.RandomRay(deltaTime);
        }
        Vector2 direction = ray2D.direction;

        // Origins and directions are stored in the chosen space: World in world coordinates,
        // Custom in the custom transform's local space. A Custom space with no transform behaves
        // like Local.
        if (_initial.simulationSpace == SimulationSpace.World)
        {
            ray2D.origin = transform.localToWorldMatrix.MultiplyPoint3x4(ray2D.origin);
            direction = transform.localToWorldMatrix.MultiplyVector(direction);
        }
        else if (_initial.simulationSpace == SimulationSpace.Custom && _initial.customSimulationSpace != null)
        {
            Matrix4x4 worldSpaceToCustomSpace = _initial.customSimulationSpace.worldToLocalMatrix;
            ray2D.origin = worldSpaceToCustomSpace.MultiplyPoint3x4(transform.localToWorldMatrix.MultiplyPoint3x4(ray2D.origin));
            direction = worldSpaceToCustomSpace.MultiplyVector(transform.localToWorldMatrix.MultiplyVector(direction));
        }

        //算粒子的起始速度
        var startSpeed = direction * _initial.EvalStartSpeed(normalizedTime);
        // Speed, size and lifetime each draw their own random value, so they vary independently
        // per particle.
        var startSize = _initial.EvalStartSize(normalizedTime);
        var startLiftTime = _initial.EvalStartLifeTime(normalizedTime);

        Particle particle = RequestParticle();
        particle.Setup(ray2D.origin, _initial.EvalStartRotation(normalizedTime), startSpeed,
            startSize,
            startLiftTime
            );
        // Must come after Setup, which clears particleSystem, and before Update, which reads the
        // lifetime modules through it.
        particle.particleSystem = this;
        _particles.Add(particle);
        return particle;
    }

    /// <summary>
    /// Appends one particle's vertices and indices to the shared static buffers; OnPopulateMesh
    /// clears them first and afterwards hands them to the VertexHelper.
    /// </summary>
    protected void FillParticle(VertexHelper vh, ref Particle particle)
    {
        var simpleVert = UIVertex.simpleVert;
        Vector2[] uvs = null;
        Vector2[] positions = null;
        ushort[] triangles = null;
        var colorChange = particle.color;

        var matrix = particle.matrix;
        // Brings the particle matrix back into this graphic's local space, undoing the conversion
        // done in CreateParticle.
        if (_initial.simulationSpace == SimulationSpace.World)
        {
            matrix = transform.worldToLocalMatrix * matrix;
        }
        else if (_initial.simulationSpace == SimulationSpace.Custom
            && _initial.customSimulationSpace != null)
        {
            matrix = transform.worldToLocalMatrix * _initial.customSimulationSpace.localToWorldMatrix * matrix;
        }

        // The graphic's colour tints every particle. A lifetime colour multiplies it per channel,
        // so white (1, 1, 1, 1) leaves it unchanged.
        var color32 = (Color32)color;
        if (colorChange != null)
        {
            color32 = (Color32)(color * colorChange.Value);
        }
        if (_renderer.hasSprite)
        {
            // Sprite triangle indices are relative to the sprite, so they are offset by the number
            // of vertices already added for earlier particles.
            var startVert = _vertexs.Count;
            uvs = _renderer.uv;
            positions = _renderer.vertices;
            triangles = _renderer.triangles;

            for (var i = 0; i < positions.Length; i++)
            {
                // Sprite vertices are scaled per axis by the particle size, then placed by the
                // matrix.
                simpleVert.position = (Vector2)matrix.MultiplyPoint3x4(Vector2.Scale(positions[i], particle.size));
                simpleVert.uv0 = uvs[i];
                simpleVert.color = color32;
                _vertexs.Add(simpleVert);
            }
            for (var i = 0; i < triangles.Length / 3; i++)
            {
                _indices.Add(startVert + triangles[3 * i]);
                _indices.Add(startVert + triangles[3 * i + 1]);
                _indices.Add(startVert + triangles[3 * i + 2]);
            }
        }
        else
        {
            // Without a sprite, each particle is a quad centred on its position, and no UVs are
            // set. Size (10, 20) gives corners from (-5, -10) to (5, 10).
            var p1 = Vector2.zero;
            var p2 = Vector2.zero;
            p1.x = -0.5f;
            p1.y = -0.5f;
            p2.x = 0.5f;
            p2.y = 0.5f;
            p1 = Vector2.Scale(p1, particle.size);
            p2 = Vector2.Scale(p2, particle.size);
            var startVertex = _vertexs.Count;

            simpleVert.position = matrix.MultiplyPoint3x4(new Vector2(p1.x, p1.y));
            simpleVert.color = color32;
            _vertexs.Add(simpleVert);

            simpleVert.position = matrix.MultiplyPoint3x4(new Vector2(p2.x, p1.y));
            simpleVert.color = color32;
            _vertexs.Add(simpleVert);

            simpleVert.position = matrix.MultiplyPoint3x4(new Vector2(p1.x, p2.y));
            simpleVert.color = color32;
            _vertexs.Add(simpleVert);

            simpleVert.position = matrix.MultiplyPoint3x4(new Vector2(p2.x, p2.y));
            simpleVert.color = color32;
            _vertexs.Add(simpleVert);

            // Two triangles, (0, 1, 2) and (2, 1, 3), cover the quad, whose corners were added as
            // bottom-left, bottom-right, top-left and top-right.
            _indices.Add(startVertex);
            _indices.Add(startVertex + 1);
            _indices.Add(startVertex + 2);
            _indices.Add(startVertex + 2);
            _indices.Add(startVertex + 1);
            _indices.Add(startVertex + 3);
        }
    }

    /// <summary>
    /// Static, so every instance shares these buffers; each rebuild clears them before use.
    /// </summary>
    private static List<UIVertex> _vertexs = new List<UIVertex>();
    private static List<int> _indices = new List<int>();
    /// <summary>
    /// Rebuilds the whole mesh from the live particles; Update calls SetAllDirty every frame, so
    /// this runs after each simulation step.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        _vertexs.Clear();
        _indices.Clear();
        for (var i = 0; i < _particles.Count; i++)
        {
            Particle particle = _particles[i];
            FillParticle(vh, ref particle);
        }
        vh.AddUIVertexStream(_vertexs, _indices);
    }

    /// <summary>
    /// Fills a looping system with particles as if it had already run one full duration, once per
    /// play; systems that are not looping or not set to prewarm skip it.
    /// </summary>
    private void Warm()
    {
        if (!_initial.prewarm)
        {
            return;
        }

        if (_warmed)
        {
            return;
        }

        if (!_initial.looping)
        {
            return;
        }

        // Simulates at 30 steps a second, so a duration of 5 gives 150 steps of 1/30 s.
        var step = 30;
        var delta = 1f / step;
        for (var i = 0; i < (int)(step * _initial.duration); i++)
        {
            if (particleCount < _initial.maxParticles)
            {
                _shouldCreateParticleCount += _emitter.rateOverTime * delta;
                _shouldCreateParticleCount += _emitter.EvalBurstCount(time % _initial.duration, loopRound);
                while (_shouldCreateParticleCount > 1)
                {
                    var particle = CreateParticle(delta);
                    // Ages the new particle by the time left in the duration. The particle created
                    // at step 60 of a 5-second run gets one Update of 5 - 2 = 3 seconds, which
                    // also picks its random lerp values.
                    particle.Update(_initial.duration - delta * i);
                    _particles[_particles.Count - 1] = particle;
                    _shouldCreateParticleCount--;
                }
            }
        }

        _warmed = true;
    }

    public void Clear()
    {
        // Returns every live particle to the pool at once without changing the play state.
        _freeParticles.AddRange(_particles);
        _particles.Clear();
    }

    /// <summary>
    /// The rate accumulates fractionally, so 10 per second at a deltaTime of 0.016 adds 0.16 a
    /// frame. Bursts are evaluated at the time inside the current round.
    /// </summary>
    private void CreateParticles(float deltaTime)
    {
        if (particleCount < _initial.maxParticles)
        {
            _shouldCreateParticleCount += _emitter.rateOverTime * deltaTime;
            _shouldCreateParticleCount += _emitter.EvalBurstCount(time % _initial.duration, loopRound);
            while (_shouldCreateParticleCount > 1)
            {
                CreateParticle(deltaTime);
                _shouldCreateParticleCount--;
            }
        }
    }
    /// <summary>
    /// Emits only while playing with the emitter on, and for a non-looping system only during the
    /// first round; particles keep moving when emission is off.
    /// </summary>
    private void UpdateDelta(float deltaTime)
    {
        if (_isPlaying && _emitter.enabled)
        {
            if (_initial.looping || loopRound < 1)
            {
                CreateParticles(deltaTime);
            }
        }
        //move particle
        for (var i = _particles.Count - 1; i >= 0; i--)
        {
            // Walks backwards so RemoveAt does not shift particles that have not been visited yet.
            Particle particle = _particles[i];
            particle.Update(deltaTime);
            if (particle.isExpired)
            {
                _particles.RemoveAt(i);
                ReleaseParticle(particle);
            }
        }
        // Time advances after emission, so the first frame emits at time 0.
        _time += deltaTime;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Starts when the object wakes or is enabled again, so Stop lasts until Play.
        if (Application.isPlaying && _initial.playOnAwake)
        {
            Play();
        }
    }

    /// <summary>
    /// Warm runs before the first step, and a finished non-looping system stops once its last
    /// particle has expired. SetAllDirty runs even when paused or stopped, so the graphic keeps
    /// redrawing.
    /// </summary>
    public void Update()
    {
        if (_isPlaying)
        {
            Warm();
            if (loopRound >= 1 && !_initial.looping)
            {
                if (particleCount == 0)
                    Stop();
            }

            UpdateDelta(Time.deltaTime);
        }

        SetAllDirty();
    }

    public override void RecalculateMasking()
    {
        base.RecalculateMasking();
    }
}
