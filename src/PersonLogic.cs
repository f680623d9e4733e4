/*
 * Runs one person in an infection simulation. While Living, the person wanders between random
 * destination points, and the first instance to wake becomes patient zero with an infection
 * already under way. Two repeating ticks, started through Util.RunSeconds, raise the person's
 * infection progress by its rate and spread infection to living people within 1.2 units. The
 * chance of spreading grows with the spreader's own progress. Every progress write goes through
 * InfectionTimer, which shades the person from green toward red. At full progress it marks them
 * dead, disables their agent, stops their coroutines and takes one from the Population resource.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class PersonLogic : MonoBehaviour
{
    public LifeState State { get; set; }

    private static Color _healthyColor = new Color(0, 1, 0);
    private static Color _infectedColor = new Color(1, 0, 0);
    private static Color _deadColor = new Color(0.1f, 0.1f, 0.1f);
    private static Color _c3 = new Color(1, 1, 1);

    /// <summary>
    /// Layer 11 as a bitmask, so the overlap queries return only colliders on that layer.
    /// </summary>
    private const int PERSON_LAYER_MASK = 1 << 11;

    private float _infectionTimer;
    private PersonLogic _undeadTracking;
    private MaterialPropertyBlock _propBlock;
    private Renderer _renderer;
    private NavMeshAgent _agent;

    private static PersonLogic _patientZero = null;

    void Awake()
    {
        _propBlock = new MaterialPropertyBlock();
        _renderer = gameObject.GetComponent<Renderer>();
        _agent = GetComponent<NavMeshAgent>();
        // This must come before the InfectionTimer writes below, because the setter ignores anyone
        // who is not Living.
        State = LifeState.Living;

        // _patientZero is static, so the first PersonLogic to wake starts at 0.5 progress and
        // gains 0.005 per tick. Every later one starts at zero and does not grow until it is
        // infected.
        if (_patientZero == null) {
            _patientZero = this;
            InfectionTimer = 0.5f;
            InfectionRate = 0.005f;
        } else {
            InfectionTimer = 0;
            InfectionRate = 0;
        }

        Util.RunSeconds(this, TickInfectionProgressTimer, 1);
        Util.RunSeconds(this, TickInfectionSpreadTimer, 6);
    }

    void Update()
    {
        if (State == LifeState.Living) {
            // A new destination is picked when the agent has no path or is within one unit of its
            // goal.
            if (!_agent.hasPath || _agent.remainingDistance < 1) {
                GoToRandomDestination();
            }
        } else if (State == LifeState.Undead) {
            TrackRandomPerson();
        }
    }

    private void TickInfectionProgressTimer()
    {
        InfectionTimer += InfectionRate;
    }

    private void WithNearby(Action<PersonLogic> callback, float range)
    {
        Collider[] nearby = Physics.OverlapSphere(transform.position, range, PERSON_LAYER_MASK);

        foreach (Collider col in nearby) {
            callback.Invoke(col.gameObject.GetComponent<PersonLogic>());
        }
    }

    private void TickInfectionSpreadTimer()
    {
        WithNearby(delegate(PersonLogic person)
        {
            // The roll uses the spreader's chance, not the target's. At progress 0.5 the chance is
            // 0.125 per living neighbour per tick.
            if (person.State != LifeState.Living || !RollInfectionChance()) {
                return;
            }

            // A non-zero rate starts the target's progress climbing, and at 0.05 per tick it goes
            // from zero to full in 20 ticks.
            person.InfectionRate = 0.05f;
        }, 1.2f);
    }

    private void TickKillNearby()
    {
        WithNearby(delegate (PersonLogic person) {
            if (person.State != LifeState.Living) {
                return;
            }

            // Full progress makes the setter kill the person at once.
            person.InfectionTimer = 1f;
        }, 0.4f);
    }

    public bool IsPatientZero {
        get {
            return this == _patientZero;
        }
    }

    public float InfectionTimer
    {
        get {
            return _infectionTimer;
        }
        set {
            // Dead or undead people keep their last progress, and writes to them are ignored.
            if (State != LifeState.Living) {
                return;
            }

            // Progress is clamped to 0..1 and the chance is a quarter of it, so progress 0.4 gives
            // a chance of 0.1.
            _infectionTimer = Mathf.Clamp(value, 0f, 1f);
            InfectionChance = _infectionTimer * 0.25f;

            // The exact comparison works because Clamp returns exactly 1 for any value at or above
            // 1.
            if (_infectionTimer == 1f) {
                SetPersonColor(_deadColor);
                _agent.enabled = false;
                State = LifeState.Dead;
                StopAllCoroutines();

                ShipResources.ChangeResourceAmount(ResourceTypes.Population, -1);
            } else {
                // Below full progress the color blends green to red, so 0.5 gives (0.5, 0.5, 0).
                SetPersonColor(Color.Lerp(_healthyColor, _infectedColor, _infectionTimer));
            }
        }
    }

    public float InfectionRate { get; set; }
    public float InfectionChance { get; set; }

    public bool RollInfectionChance()
    {
        return UnityEngine.Random.Range(0f, 1f) <= InfectionChance;
    }

    private void SetPersonColor(Color value)
    {
        // A property block changes the color without creating a material copy for each object.
        _renderer.GetPropertyBlock(_propBlock);
        _propBlock.SetColor("_Color", value);
        _renderer.SetPropertyBlock(_propBlock);
    }

    private void GoToRandomDestination()
    {
        // The request is skipped while a path is still being computed, so a slow path is not
        // requested again every frame.
        if (!_agent.pathPending) {
            _agent.SetDestination(NavMeshDestinationPoints.GetRandomDestination());
        }
    }

    private void TrackRandomPerson()
    {
        // A target that is no longer Living is dropped, and the nearest living person within 5
        // units is sought instead. If none is found, the agent keeps its current destination.
        if (_undeadTracking != null && _undeadTracking.State != LifeState.Living) {
            _undeadTracking = null;
        }

        if (_undeadTracking == null) {
            _undeadTracking = FindNearestLiving();
        }

        if (_undeadTracking == null) {
            return;
        }

        _agent.SetDestination(_undeadTracking.transform.position);
    }

    private PersonLogic FindNearestLiving()
    {
        Collider[] nearby = Physics.OverlapSphere(transform.position, 5f, PERSON_LAYER_MASK);
        PersonLogic nearest = null;
        float nearestMagnitude = Mathf.Infinity;

        foreach (Collider col in nearby) {
            PersonLogic person = col.gameObject.GetComponent<PersonLogic>();

            if (person.State != LifeState.Living) {
                continue;
            }

            // Squared distance is enough for comparison and avoids a square root.
            float currentMagnitude = (person.transform.position - transform.position).sqrMagnitude;

            if (currentMagnitude < nearestMagnitude) {
                nearestMagnitude = currentMagnitude;
                nearest = person;
            }
        }

        return nearest;
    }
}
