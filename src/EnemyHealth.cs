/*
 * Counts an enemy's health down from startingHealth; the first hit that reaches zero or below
 * plays the death clip, decrements GameManager's deer count, adds 50 gold and destroys the object
 * two seconds later.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{

    [Header("Animation Name")]
    public string DIE;

    [Space(5)]
    public int startingHealth;
    public int currentHealth;

    private Animation _animation;
    [HideInInspector]
    public bool isDead;

    void Awake()
    {
        _animation = GetComponent<Animation>();
        currentHealth = startingHealth;
    }

    public void TakeDamage(int amount)
    {
      
        currentHealth -= amount;
        // isDead keeps later hits on a dying enemy from repeating the reward.
        if (currentHealth <= 0 && !isDead)
        {
            Die();
        }

    }

    private void Die()
    {
        isDead = true;
        _animation.CrossFade(DIE);
        GameManager.Instance.deer--;
        GameManager.Instance.gold += 50;
        Destroy(gameObject, 2);
    }

   
}
