// Stand-in for Unity 4's physics: box colliders (solid or trigger), rigidbodies, wheel colliders,
// raycasts with layer masks, layers that ignore each other, and the collision and trigger messages.
// A body on wheels is pushed along its forward by motor torque and held back by brake torque and
// keeps only its forward speed; there is no gravity, but the wheels keep a body on the ground below
// it. Boxes are tested as boxes turned about y.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.rigidbody) return t.gameObject.rigidbody;
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal Vector3 HalfExtents { get { return Vector3.Scale(size, transform.lossyScale) / 2; } }
    }

    public struct WheelHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.4f;
        public float motorTorque, brakeTorque;
        public float rpm { get; internal set; }

        /// <summary>True where a solid box lies below the wheel's centre within its radius.</summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            RaycastHit rh;
            Rigidbody own = attachedRigidbody;
            // The ray reaches only radius plus 0.05 below the centre, while Unity's wheel also
            // reaches down its suspension distance, which this stub does not have.
            if (!Physics.Cast(transform.position, Vector3.down, out rh, radius + 0.05f, Physics.DefaultRaycastLayers, own)) return false;
            hit.point = rh.point;
            hit.collider = rh.collider;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity, angularVelocity, centerOfMass;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform;
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        /// <summary>Each new name gets the next free layer from 8.</summary>
        public static int NameToLayer(string name)
        {
            int layer;
            // Unity returns -1 for a name not set up as a layer, while this stub hands out a new
            // number instead, so the result here is never -1.
            if (!layers.TryGetValue(name, out layer))
            {
                layer = Math.Max(8, layers.Values.Max() + 1);
                layers[name] = layer;
            }
            return layer;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<int> ignored = new HashSet<int>();
        static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

        static int Pair(int a, int b) { return Math.Min(a, b) * 32 + Math.Max(a, b); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) ignored.Add(Pair(layer1, layer2)); else ignored.Remove(Pair(layer1, layer2));
        }
        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(Pair(layer1, layer2)); }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Cast(ray.origin, ray.direction, out hit, float.PositiveInfinity, DefaultRaycastLayers, null); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Cast(origin, direction, out hit, float.PositiveInfinity, DefaultRaycastLayers, null); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Cast(origin, direction, out hit, distance, DefaultRaycastLayers, null); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { return Cast(origin, direction, out hit, distance, layerMask, null); }

        static IEnumerable<BoxCollider> Boxes()
        {
            return Engine.Active<BoxCollider>().Where(b => b.enabled);
        }

        /// <summary>The nearest solid box that the ray enters within the distance; boxes of the skipped body are left out.</summary>
        internal static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, Rigidbody skip)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (BoxCollider box in Boxes())
            {
                // Trigger boxes never stop a ray here, whereas Unity 4 raycasts hit triggers
                // unless Physics.raycastsHitTriggers is turned off.
                if (box.isTrigger || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                if (skip != null && box.attachedRigidbody == skip) continue;
                Quaternion inv = Quaternion.Inverse(box.transform.rotation);
                Vector3 o = inv * (origin - box.WorldCenter), d = inv * dir, h = box.HalfExtents;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1;
                float sign = 1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                    if (Math.Abs(di) < 1e-8f) { if (oi < -hi || oi > hi) miss = true; continue; }
                    float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                    float s = -1;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1; }
                    if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) miss = true;
                }
                if (miss || axis < 0 || tmin < 0 || tmin > best) continue;
                Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
                best = tmin;
                found = true;
                hit.distance = tmin;
                hit.point = origin + dir * tmin;
                hit.normal = box.transform.rotation * (n * sign);
                hit.collider = box;
            }
            return found;
        }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z).normalized; }

        /// <summary>Penetration of two boxes (turned about y) and the normal pointing from b to a.</summary>
        static bool Overlap(BoxCollider a, BoxCollider b, out float depth, out Vector3 normal)
        {
            depth = float.PositiveInfinity;
            normal = Vector3.zero;
            Vector3 ca = a.WorldCenter, cb = b.WorldCenter, ha = a.HalfExtents, hb = b.HalfExtents;
            float ya = Math.Abs(a.transform.up.y) * ha.y + Math.Abs(a.transform.forward.y) * ha.z;
            float yb = Math.Abs(b.transform.up.y) * hb.y + Math.Abs(b.transform.forward.y) * hb.z;
            if (Math.Abs(ca.y - cb.y) > ya + yb) return false;
            Vector3 ra = Flat(a.transform.right), fa = Flat(a.transform.forward), rb = Flat(b.transform.right), fb = Flat(b.transform.forward);
            Vector3 delta = new Vector3(ca.x - cb.x, 0, ca.z - cb.z);
            foreach (Vector3 axis in new[] { ra, fa, rb, fb })
            {
                float pa = ha.x * Math.Abs(Vector3.Dot(ra, axis)) + ha.z * Math.Abs(Vector3.Dot(fa, axis));
                float pb = hb.x * Math.Abs(Vector3.Dot(rb, axis)) + hb.z * Math.Abs(Vector3.Dot(fb, axis));
                float dist = Vector3.Dot(delta, axis);
                float p = pa + pb - Math.Abs(dist);
                if (p < -0.02f) return false;
                if (p < depth) { depth = p; normal = dist >= 0 ? axis : -axis; }
            }
            return true;
        }

        static void Drive(Rigidbody body, float dt)
        {
            WheelCollider[] wheels = WheelsOf(body);
            if (wheels.Length == 0) return;
            Vector3 forward = body.transform.forward;
            float speed = Vector3.Dot(body.velocity, forward), push = 0, hold = 0;
            foreach (WheelCollider w in wheels)
            {
                push += w.motorTorque / w.radius;
                hold += Math.Abs(w.brakeTorque) / w.radius;
            }
            speed += push / body.mass * dt;
            float slow = hold / body.mass * dt;
            speed = Math.Abs(speed) <= slow ? 0 : speed - Math.Sign(speed) * slow;
            body.velocity = forward * speed;
            foreach (WheelCollider w in wheels) w.rpm = speed / (2 * Mathf.PI * w.radius) * 60;
            // With no gravity, the wheels keep the body on the ground below it: a body lifted off
            // the road (a script nudges it up after scraping a barrier) settles back at once.
            Vector3 at = body.transform.position;
            RaycastHit ground;
            if (Cast(at + Vector3.up * 0.5f, Vector3.down, out ground, 5f, DefaultRaycastLayers, body) && ground.point.y < at.y)
                body.transform.position = new Vector3(at.x, ground.point.y, at.z);
        }

        static WheelCollider[] WheelsOf(Rigidbody body)
        {
            var list = new List<WheelCollider>();
            Collect(body.transform, list);
            return list.ToArray();
        }

        static void Collect(Transform t, List<WheelCollider> list)
        {
            if (!t.gameObject.activeInHierarchy) return;
            WheelCollider w = t.gameObject.GetComponent<WheelCollider>();
            if (w != null) list.Add(w);
            foreach (Transform c in t.children) Collect(c, list);
        }

        /// <summary>One fixed step: wheels, motion, then contacts with their response and messages.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.Active<Rigidbody>().ToList())
            {
                Drive(body, dt);
                body.transform.position += body.velocity * dt;
            }
            List<BoxCollider> boxes = Boxes().ToList();
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    float depth;
                    Vector3 normal;
                    if (!Overlap(a, b, out depth, out normal)) continue;
                    var key = Tuple.Create((Collider)a, (Collider)b);
                    now.Add(key);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger) Respond(ra, rb, normal, depth);
                    if (contacts.Contains(key)) continue;
                    if (trigger) { Notify(a, b, "OnTriggerEnter", b); Notify(b, a, "OnTriggerEnter", a); }
                    else
                    {
                        Vector3 point = (a.WorldCenter + b.WorldCenter) / 2;
                        Notify(a, b, "OnCollisionEnter", MakeCollision(b, rb, point, normal));
                        Notify(b, a, "OnCollisionEnter", MakeCollision(a, ra, point, -normal));
                    }
                }
            foreach (Tuple<Collider, Collider> old in contacts)
            {
                if (now.Contains(old) || !old.Item1 || !old.Item2 || !old.Item1.gameObject.activeInHierarchy || !old.Item2.gameObject.activeInHierarchy) continue;
                if (old.Item1.isTrigger || old.Item2.isTrigger)
                {
                    Notify(old.Item1, old.Item2, "OnTriggerExit", old.Item2);
                    Notify(old.Item2, old.Item1, "OnTriggerExit", old.Item1);
                }
                else
                {
                    Vector3 p = old.Item1.transform.position;
                    Notify(old.Item1, old.Item2, "OnCollisionExit", MakeCollision(old.Item2, old.Item2.attachedRigidbody, p, Vector3.zero));
                    Notify(old.Item2, old.Item1, "OnCollisionExit", MakeCollision(old.Item1, old.Item1.attachedRigidbody, p, Vector3.zero));
                }
            }
            contacts = now;
        }

        static Collision MakeCollision(Collider other, Rigidbody otherBody, Vector3 point, Vector3 normal)
        {
            Transform t = otherBody != null ? otherBody.transform : other.transform;
            return new Collision
            {
                collider = other, transform = t, gameObject = t.gameObject,
                contacts = new[] { new ContactPoint { point = point, normal = normal } }
            };
        }

        /// <summary>Sends a message to the collider's object and to its body's object when that is another.</summary>
        static void Notify(Collider self, Collider other, string message, object arg)
        {
            Engine.SendToObject(self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, message, arg);
        }

        /// <summary>Evens the bodies' speeds along the normal (by mass) and pushes them apart; a static box takes nothing.</summary>
        static void Respond(Rigidbody ra, Rigidbody rb, Vector3 normal, float depth)
        {
            float va = ra != null ? Vector3.Dot(ra.velocity, normal) : 0, vb = rb != null ? Vector3.Dot(rb.velocity, normal) : 0;
            float ma = ra != null ? ra.mass : float.PositiveInfinity;
            float mb = rb != null ? rb.mass : float.PositiveInfinity;
            float common = float.IsInfinity(ma) ? va : float.IsInfinity(mb) ? vb : (ma * va + mb * vb) / (ma + mb);
            float wa = float.IsInfinity(ma) ? 0 : (float.IsInfinity(mb) ? 1 : mb / (ma + mb));
            if (va < vb)
            {
                if (!float.IsInfinity(ma)) ra.velocity += normal * (common - va);
                if (!float.IsInfinity(mb)) rb.velocity += normal * (common - vb);
            }
            if (depth > 0)
            {
                if (wa > 0) ra.transform.position += normal * (depth * wa);
                if (wa < 1) rb.transform.position -= normal * (depth * (1 - wa));
            }
        }
    }
}
