/*
 * Moves an animal around a loop of targetPoints each frame, idling, walking or running according
 * to the isAlert and canWalk flags, and stops once its EnemyHealth reports death. Touching a
 * trigger tagged Target advances the loop and pauses walking for thinkTime seconds. isAlert is
 * only read here, never set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    [Space(5)]
    public Transform[] targetPoints;

    [Space(10)]
    [Range(0, 50)]
    public float movementSpeed;

    [Space(10)]
    [Range(0, 50)]
    public float rotationSpeed;
    
    [Space(10)]
    [Range(0, 50)]
    public float thinkTime;

    [Space(10)]
    public string IDLE;

    [Space(10)]
    public string WALK;

    [Space(10)]
    public string RUN;

    [Space(10)]
    public bool isAlert;

    [Space(10)]
    public bool canWalk;

    private EnemyHealth enemyHealth;

    private Transform _transform;

    private Animation _animation;

    private int targetIndex;

    private void Awake()
    {
        _transform = transform;
        _animation = GetComponent<Animation>();
        enemyHealth = GetComponent<EnemyHealth>();
    }

    private void Update()
    {
        if (enemyHealth.isDead)
        {
            return;
        }

        if (!isAlert)
        {
            if (!canWalk)
            {
                PlayAnimation(IDLE);

            }
            else
            {
                PlayAnimation(WALK);
                Move();
            }


        }
        else
        {
            // Alert mode overwrites movementSpeed with 15 every frame, so the Inspector value is
            // lost for the rest of the object's life.
            movementSpeed = 15;
            PlayAnimation(RUN);
            Move();
        }
    }

    private void UpdateTargetIndex()
    {
        // Wraps to the first point after the last: with three points, index 2 becomes 0.
        if (targetIndex >= targetPoints.Length - 1)
        {
            targetIndex = 0;
        }
        else
        {
            targetIndex++;
        }
    }


    private void PlayAnimation(string animationName)
    {
        _animation.CrossFade(animationName);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Target"))
        {
            UpdateTargetIndex();
            // This also runs while alert, but canWalk only matters in the calm branch, so a
            // running animal does not stop at points.
            StartCoroutine(PlayIdleAnimation());
        }
    }

    private void Move()
    {
        _transform.rotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(targetPoints[targetIndex].position - _transform.position), rotationSpeed * Time.deltaTime);
        _transform.position = Vector3.MoveTowards(_transform.position, targetPoints[targetIndex].position, movementSpeed * Time.deltaTime);
    }

    private IEnumerator PlayIdleAnimation()
    {
        canWalk = false;
        yield return new WaitForSeconds(thinkTime);
        canWalk = true;

    }
}
