// Stand-in for Unity's trigger physics: sphere and box colliders oriented by their transforms.
// Each frame a pair of active colliders that starts to overlap sends OnTriggerEnter(other) to the
// scripts of both objects. Only pairs with a script that handles the message are tested, and two
// boxes never meet: no script here has a box and a trigger handler.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step()
        {
            var active = Host.colliders.FindAll(c => c.gameObject.activeInHierarchy);
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            var receiver = active.ConvertAll(c => c.HasReceiver());
            for (int i = 0; i < active.Count; i++)
            {
                for (int j = i + 1; j < active.Count; j++)
                {
                    Collider a = active[i], b = active[j];
                    if (a.gameObject == b.gameObject || !(receiver[i] || receiver[j]) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            }
            touching = now;
            foreach (var (a, b) in entered)
            {
                // A message already sent may have put one of the pair away.
                if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                a.gameObject.SendMessage("OnTriggerEnter", b);
                b.gameObject.SendMessage("OnTriggerEnter", a);
            }
        }

        bool HasReceiver()
        {
            return gameObject.components.Exists(c => c is MonoBehaviour && Host.Has(c, "OnTriggerEnter"));
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is BoxCollider) (a, b) = (b, a);
            var sphere = a as SphereCollider;
            if (sphere == null) return false;
            Vector3 centre = sphere.transform.TransformPoint(sphere.center);
            float radius = sphere.WorldRadius;
            if (b is SphereCollider other)
            {
                return (other.transform.TransformPoint(other.center) - centre).magnitude <= radius + other.WorldRadius;
            }
            var box = (BoxCollider)b;
            // The sphere's centre in the box's own axes, against the nearest point of the box.
            Vector3 boxScale = box.transform.lossyScale;
            Vector3 local = Quaternion.Inverse(box.transform.rotation) * (centre - box.transform.TransformPoint(box.center));
            Vector3 half = Vector3.Scale(box.size, boxScale) / 2;
            var nearest = new Vector3(Math.Clamp(local.x, -Math.Abs(half.x), Math.Abs(half.x)), Math.Clamp(local.y, -Math.Abs(half.y), Math.Abs(half.y)), Math.Clamp(local.z, -Math.Abs(half.z), Math.Abs(half.z)));
            return (local - nearest).magnitude <= radius;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        // The radius grows with the largest of the transform's scales.
        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
