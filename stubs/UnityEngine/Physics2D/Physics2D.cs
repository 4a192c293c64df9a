// Stand-in for Unity's Physics2D: queries against the active colliders' world axis-aligned boxes, and the fixed step
// that moves the bodies and reports new contacts (OnCollisionEnter2D). No solver: bodies pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Physics2D {
        public static Vector2 gravity { get { return new Vector2(0f, -9.81f); } }

        // ---- queries ----

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            List<RaycastHit2D> hits = Cast(origin, Vector2.zero, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        // Every collider the ray meets, nearest first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            return Cast(origin, Vector2.zero, direction, distance, layerMask).ToArray();
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) {
            List<RaycastHit2D> hits = Cast(origin, RotatedHalfExtents(size, angle), direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        // Every collider the moving box meets, nearest first.
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) {
            return Cast(origin, RotatedHalfExtents(size, angle), direction, distance, layerMask).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) {
            foreach (Collider2D c in Collider2D.Live(layerMask)) {
                if (CircleTouches(c, point, radius)) return c;
            }
            return null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) {
            var res = new List<Collider2D>();
            foreach (Collider2D c in Collider2D.Live(layerMask)) {
                if (CircleTouches(c, point, radius)) res.Add(c);
            }
            return res.ToArray();
        }

        // The collider whose box the 3D ray meets first, each box taken in the plane z = its object's z.
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask) {
            RaycastHit2D best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction;
            if (Math.Abs(d.z) < 1e-6f) return best;
            foreach (Collider2D c in Collider2D.Live(layerMask)) {
                float t = (c.transform.position.z - o.z) / d.z;
                if (t < 0f || t > distance || t >= bestT) continue;
                Vector3 p = o + d * t;
                Vector2 min, max;
                c.GetWorldBox(out min, out max);
                if (p.x < min.x || p.x > max.x || p.y < min.y || p.y > max.y) continue;
                bestT = t;
                best = new RaycastHit2D(c, p, -(Vector2)d, t, p);
            }
            return best;
        }

        // A box (half extents halfSize, zero for a ray) moved from origin along direction: every collider box it
        // meets within distance, nearest first. A box that starts inside a collider meets it at distance 0.
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 halfSize, Vector2 direction, float distance, int layerMask) {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Collider2D.Live(layerMask)) {
                Vector2 min, max;
                c.GetWorldBox(out min, out max);
                float t;
                Vector2 normal;
                if (!RayBox(origin, dir, distance, min - halfSize, max + halfSize, out t, out normal)) continue;
                Vector2 centroid = origin + dir * t;
                // The contact is the point of the collider's box nearest the cast's centre at the hit.
                Vector2 point = new Vector2(Mathf.Clamp(centroid.x, min.x, max.x), Mathf.Clamp(centroid.y, min.y, max.y));
                hits.Add(new RaycastHit2D(c, point, normal, t, centroid));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Slab test of a ray (unit or zero direction) against a box; t is 0 when the origin is inside.
        static bool RayBox(Vector2 o, Vector2 d, float maxDistance, Vector2 min, Vector2 max, out float t, out Vector2 normal) {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            normal = -d;
            t = 0f;
            for (int i = 0; i < 2; i++) {
                if (Math.Abs(d[i]) < 1e-9f) {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin) {
                    tMin = t1;
                    Vector2 n = Vector2.zero;
                    n[i] = d[i] > 0f ? -1f : 1f;
                    normal = n;
                }
                if (t2 < tMax) tMax = t2;
            }
            if (tMax < Math.Max(tMin, 0f)) return false;
            if (tMin <= 0f) {
                normal = -d;
                tMin = 0f;
            }
            if (tMin > maxDistance) return false;
            t = tMin;
            return true;
        }

        static Vector2 RotatedHalfExtents(Vector2 size, float angle) {
            float a = angle * Mathf.Deg2Rad;
            float c = Math.Abs((float)Math.Cos(a)), s = Math.Abs((float)Math.Sin(a));
            return new Vector2(c * size.x + s * size.y, s * size.x + c * size.y) * 0.5f;
        }

        static bool CircleTouches(Collider2D c, Vector2 point, float radius) {
            Vector2 min, max;
            c.GetWorldBox(out min, out max);
            Vector2 nearest = new Vector2(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y));
            return (nearest - point).sqrMagnitude <= radius * radius;
        }

        // ---- the fixed step ----

        // Pairs of colliders (by instance id, lower first) that touched after the previous step.
        static HashSet<long> s_Contacts = new HashSet<long>();

        // Moves every body on an active object by one fixed step, then sends OnCollisionEnter2D to both sides of each
        // pair of overlapping boxes that did not overlap before, where at least one side is a non-kinematic body.
        internal static void Simulate(float dt) {
            foreach (object o in Engine.FindLive(typeof(Rigidbody2D))) ((Rigidbody2D)o).Step(dt);

            List<Collider2D> all = Collider2D.Live(~0);
            int n = all.Count;
            var mins = new Vector2[n];
            var maxs = new Vector2[n];
            var bodies = new Rigidbody2D[n];
            for (int i = 0; i < n; i++) {
                all[i].GetWorldBox(out mins[i], out maxs[i]);
                bodies[i] = all[i].attachedRigidbody;
            }

            var contacts = new HashSet<long>();
            var entered = new List<int[]>();
            for (int i = 0; i < n; i++) {
                if (bodies[i] == null || bodies[i].isKinematic) continue;
                for (int j = 0; j < n; j++) {
                    if (i == j || bodies[j] == bodies[i]) continue;
                    // A pair of two dynamic bodies is looked at once, from its first side.
                    if (j < i && bodies[j] != null && !bodies[j].isKinematic) continue;
                    if (mins[i].x >= maxs[j].x || mins[j].x >= maxs[i].x || mins[i].y >= maxs[j].y || mins[j].y >= maxs[i].y) continue;
                    long key = PairKey(all[i], all[j]);
                    if (contacts.Add(key) && !s_Contacts.Contains(key)) entered.Add(new[] { i, j });
                }
            }
            s_Contacts = contacts;

            foreach (int[] pair in entered) {
                Collider2D a = all[pair[0]], b = all[pair[1]];
                Rigidbody2D ra = bodies[pair[0]], rb = bodies[pair[1]];
                Vector2 va = ra != null ? ra.velocity : Vector2.zero;
                Vector2 vb = rb != null ? rb.velocity : Vector2.zero;
                SendEnter(a, ra, new Collision2D(b, rb, vb - va));
                SendEnter(b, rb, new Collision2D(a, ra, va - vb));
            }
        }

        static long PairKey(Collider2D a, Collider2D b) {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        // To the collider's object, and to its body's object when that is another one.
        static void SendEnter(Collider2D receiver, Rigidbody2D body, Collision2D collision) {
            if (receiver == null) return;
            receiver.gameObject.SendMessage("OnCollisionEnter2D", collision);
            if (body != null && body.gameObject != receiver.gameObject) body.gameObject.SendMessage("OnCollisionEnter2D", collision);
        }
    }
}
