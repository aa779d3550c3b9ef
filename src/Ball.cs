/*
 * Animates a ball into its end slot and then reports the result. StartMove records the grid and
 * start time, and Update calls Move every frame; once 0.3 seconds have passed, the ball snaps to
 * position_End, is removed from its grid and fires its callbacks.
 */
using UnityEngine;

internal class Ball : MonoBehaviour
{
    /// <summary>
    /// Both callbacks are one-shot: each is cleared right after it fires, so it runs at most once
    /// per Set call.
    /// </summary>
    private GameEvent goNext;
    private GameEvent onAddScore;
    public int BallType;
    public int score;
    public bool isLastBall;

    public Transform position_End;

    private GameObject grid;
    private bool isStart;
    private float startTime;

    public void SetAddScore(GameEvent addScore)
    {
        onAddScore = addScore;
    }

    private void AddScore()
    {
        if (onAddScore != null)
        {
            onAddScore();
            onAddScore = null;
        }
    }

    public void SetRemoveGoNext(GameEvent next)
    {
        goNext = next;
    }

    private void RemoveGoNext()
    {
        if(goNext!=null)
        {
            goNext();
            goNext = null;
        }
    }

    public void StartMove(GameObject grid)
    {
        this.grid = grid;
        startTime = Time.time;
        isStart = true;
    }

    private void Move()
    {
        if (isStart)
        {
            if (Time.time - startTime < 0.3f)
            {
                transform.SetAsLastSibling();
                // The lerp factor is the elapsed time itself, so at 0.15 s the ball covers 15% of
                // its remaining distance that frame and its scale is (0.85, 0.88, 0.85).
                transform.position = Vector3.Lerp(transform.position, position_End.position, Time.time - startTime);
                transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0, 0.2f, 0), Time.time - startTime);
            }
            else
            {
                transform.position = position_End.position;
                transform.localScale = Vector3.one;
                // This branch runs on the first frame past 0.3 s; clearing isStart below keeps
                // removal and scoring from repeating.
                GridManager.Instance.RemoveOneBall(grid);
                AddScore();
                if(isLastBall)
                {
                    isLastBall = false;
                    RemoveGoNext();
                }
                isStart = false;
            }
        }
    }

    void Update()
    {
        Move();
    }
}
