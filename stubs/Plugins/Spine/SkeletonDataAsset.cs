// Stand-in for spine-unity's SkeletonDataAsset: the skeleton JSON, read once into SkeletonData, and
// the AnimationStateData shared by the skeletons made from it.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public TextAsset skeletonJSON;
        public float defaultMix;

        readonly object _lock = new object();
        SkeletonData _skeletonData;
        AnimationStateData _stateData;

        /// <summary>Null, with an error logged, when there is no JSON or it cannot be read.</summary>
        public SkeletonData GetSkeletonData()
        {
            if (_skeletonData != null) return _skeletonData;
            if (skeletonJSON == null)
            {
                Debug.LogError("Skeleton JSON file not set for SkeletonData asset: " + name);
                return null;
            }
            return Read(skeletonJSON.text);
        }

        /// <summary>
        /// Takes the JSON text here, on the main thread, and reads it on a worker thread. The task's
        /// result is what <see cref="GetSkeletonData"/> would return.
        /// </summary>
        internal Task<SkeletonData> GetSkeletonDataAsync()
        {
            if (_skeletonData != null || skeletonJSON == null) return Task.FromResult(GetSkeletonData());
            string json = skeletonJSON.text;
            return Task.Run(() => Read(json));
        }

        SkeletonData Read(string json)
        {
            lock (_lock)
            {
                if (_skeletonData != null) return _skeletonData;
                try
                {
                    _skeletonData = SkeletonJsonReader.Read(json);
                }
                catch (Exception e)
                {
                    Debug.LogError("Error reading skeleton JSON file for SkeletonData asset: " + name + "\n" + e.Message);
                }
                return _skeletonData;
            }
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (_stateData != null) return _stateData;
            SkeletonData skeletonData = GetSkeletonData();
            if (skeletonData == null) return null;
            _stateData = new AnimationStateData(skeletonData);
            _stateData.DefaultMix = defaultMix;
            return _stateData;
        }
    }
}
