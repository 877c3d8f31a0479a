// The rider's body in a race. The stand-in engine has no physics, so the body moves itself, plainly: along the track
// that TrackManager built (the world-space line through its pieces' curves, nodes and checkpoints, taken along x),
// faster or slower from the throttle input, turned by the rotate input. It keeps a Rigidbody (position, velocity) for
// the parts that read one, and where its path crosses an object that takes OnTriggerEnter it delivers the message, as
// the physics engine would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhysicalPlayer : MonoBehaviour
{
    [SerializeField] private float acceleration = 12f;
    [SerializeField] private float braking = 20f;
    [SerializeField] private float coastDeceleration = 4f;
    [SerializeField] private float maxSpeed = 20f;
    [SerializeField] private float maxReverseSpeed = 5f;
    [SerializeField] private float rotateSpeed = 360f;

    private static readonly Dictionary<Type, MethodInfo> triggerMethods = new Dictionary<Type, MethodInfo>();
    private readonly List<Vector3> path = new List<Vector3>();
    private Collider body;
    private float speed;

    public Rigidbody Rigidbody { get; private set; }

    // Wheels on the track: none while the rider is turned off the ground by the rotate input.
    public int ContactPoints { get { return Spin == 0f ? 2 : 0; } }

    public float SpeedRelativeToTrack { get { return speed; } }

    // How deep the rider is in water; the tracks here hold no water volumes.
    public int Submersion { get { return 0; } }

    // Turbo and superhero raise the top speed.
    public float SpeedMultiplier { get; set; } = 1f;

    // Degrees turned by the rotate input since the rider last landed; positive is clockwise (forward).
    public float Spin { get; private set; }

    // Set on the step the rotate input is let go: the whole turns made and whether the rider came down upside down.
    public bool Landed { get; private set; }
    public int LandedFlips { get; private set; }
    public bool LandedUpsideDown { get; private set; }

    // Every object whose trigger the body crossed this step (after OnTriggerEnter was delivered to it).
    public event Action<GameObject> Crossed;

    private void Awake()
    {
        Rigidbody = GetComponent<Rigidbody>() ?? gameObject.AddComponent<Rigidbody>();
        body = GetComponent<Collider>() ?? gameObject.AddComponent<BoxCollider>();
    }

    public void Place(Vector3 position, Quaternion rotation)
    {
        speed = 0f;
        Spin = 0f;
        Landed = false;
        BuildPath();
        transform.position = path.Count > 1 ? PointAt(position.x) : position;
        transform.rotation = rotation;
        Rigidbody.velocity = Vector3.zero;
    }

    public void Drive(float throttle, float rotation, float deltaTime)
    {
        if (deltaTime <= 0f)
        {
            return;
        }

        float target = throttle > 0f ? maxSpeed * SpeedMultiplier : throttle < 0f ? -maxReverseSpeed : 0f;
        float rate = throttle > 0f ? acceleration : throttle < 0f ? braking : coastDeceleration;
        speed = speed < target ? Mathf.Min(speed + rate * deltaTime, target) : Mathf.Max(speed - rate * deltaTime, target);

        Landed = false;
        if (rotation != 0f)
        {
            Spin += rotation * rotateSpeed * deltaTime;
        }
        else if (Spin != 0f)
        {
            LandedFlips = Mathf.RoundToInt(Spin / 360f);
            LandedUpsideDown = Mathf.Abs(Spin - LandedFlips * 360f) > 90f;
            Landed = true;
            Spin = 0f;
        }

        BuildPath();
        Vector3 from = transform.position;
        Vector3 tangent = TangentAt(from.x);
        Vector3 to = path.Count > 1 ? PointAt(from.x + speed * deltaTime * tangent.x) : from + Vector3.right * (speed * deltaTime);
        tangent = TangentAt(to.x);

        transform.position = to;
        transform.rotation = Quaternion.AngleAxis(-Spin, Vector3.forward) * Quaternion.LookRotation(tangent, Vector3.Cross(tangent, -Vector3.forward));
        Rigidbody.velocity = (to - from) / deltaTime;

        DeliverTriggers(from.x, to.x);
    }

    // The track as a line along x through every active piece and checkpoint (the rider's own parts left out).
    private void BuildPath()
    {
        path.Clear();
        foreach (Piece piece in FindObjectsOfType<Piece>())
        {
            if (piece.transform.IsChildOf(transform)) continue;
            path.Add(piece.transform.position);
            TrackPiece trackPiece = piece as TrackPiece;
            if (trackPiece == null) continue;
            Matrix4x4 toWorld = trackPiece.transform.localToWorldMatrix;
            path.Add(toWorld.MultiplyPoint3x4(trackPiece.Nodes[0]));
            path.Add(toWorld.MultiplyPoint3x4(trackPiece.Nodes[1]));
            if (trackPiece.Curve && trackPiece.Curve.Length > 0f)
            {
                for (int i = 0; i <= 8; i++)
                {
                    path.Add(toWorld.MultiplyPoint3x4(trackPiece.Curve.EvaluateUpFrameED(i / 8.0).MultiplyPoint3x4(Vector3.zero)));
                }
            }
        }
        foreach (CheckPoint checkPoint in FindObjectsOfType<CheckPoint>())
        {
            path.Add(checkPoint.transform.position);
        }
        path.Sort((a, b) => a.x.CompareTo(b.x));
    }

    // The track point at x; x is held to the track's ends.
    private Vector3 PointAt(float x)
    {
        if (x <= path[0].x) return path[0];
        for (int i = 1; i < path.Count; i++)
        {
            if (x <= path[i].x)
            {
                float span = path[i].x - path[i - 1].x;
                return span <= 0f ? path[i] : Vector3.LerpUnclamped(path[i - 1], path[i], (x - path[i - 1].x) / span);
            }
        }
        return path[path.Count - 1];
    }

    private Vector3 TangentAt(float x)
    {
        if (path.Count < 2) return Vector3.right;
        Vector3 d = PointAt(x + 0.25f) - PointAt(x - 0.25f);
        return d.sqrMagnitude > 0f ? d.normalized : Vector3.right;
    }

    // A trigger is crossed when the body passes its collider's near edge (its position when it has no collider).
    private void DeliverTriggers(float fromX, float toX)
    {
        if (toX == fromX) return;
        var crossed = new List<GameObject>();
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            MethodInfo method = TriggerMethod(behaviour.GetType());
            if ((method == null && !(behaviour is DeathTrigger)) || behaviour.transform.IsChildOf(transform)) continue;
            Collider collider = behaviour.GetComponent<Collider>();
            float x = collider != null ? (toX > fromX ? collider.bounds.min.x : collider.bounds.max.x) : behaviour.transform.position.x;
            if ((fromX < x && x <= toX) || (toX <= x && x < fromX))
            {
                // As the engine's messages do, a throwing handler is logged and the others still run.
                try { if (method != null) method.Invoke(behaviour, new object[] { body }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                if (!crossed.Contains(behaviour.gameObject)) crossed.Add(behaviour.gameObject);
            }
        }
        foreach (GameObject crossedObject in crossed)
        {
            if (Crossed != null) Crossed(crossedObject);
        }
    }

    private static MethodInfo TriggerMethod(Type type)
    {
        MethodInfo method;
        if (!triggerMethods.TryGetValue(type, out method))
        {
            for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(Collider) }, null);
            }
            triggerMethods[type] = method;
        }
        return method;
    }
}
