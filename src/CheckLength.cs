/*
 * Tracks, for each course made of ordered checkpoints, cumulative path lengths measured from the
 * player's position, and which course the player is nearest. Start builds the tables once a game
 * has begun and hands this object to GameController. UpdateCourse is called afterwards with a
 * position and relies on CheckPointNum, which Start fills with zeros.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CheckPointInfo
{
    public List<Transform> CheckPoint = new List<Transform>();

}

public class CheckLength : MonoBehaviour
{

    public int NearCourseNum { get; set; }
    public List<List<float>> StageLength { get; set; }
    public List<CheckPointInfo> CourseList = new List<CheckPointInfo>();
    public List<int> CheckPointNum { get; set; }
    // Start is called before the first frame update
    void Start()
    {
        if (!StageManager.isSelectScene && GameController.Instance.GameStatus == GameController.GameState.Start)
        { 
        
            StageLength = new List<List<float>>();
            CheckPointNum = new List<int>();
            for (int i = 0; i < CourseList.Count; i++)
            {
                CheckPointNum.Add(0);
                StageLength.Add(new List<float>());
                // Each course needs at least one checkpoint. Lengths accumulate: with
                // player-to-first 5 and legs of 3 and 4, the list is 5, 8, 12, and after Reverse
                // it reads 12, 8, 5.
                StageLength[i].Add(Vector3.Distance(GameController.Instance.InstancePlayer.transform.position, CourseList[i].CheckPoint[0].position));

                for (int j = 1; j < CourseList[i].CheckPoint.Count; j++)
                {
                    StageLength[i].Add(StageLength[i][j - 1] + Vector3.Distance(CourseList[i].CheckPoint[j - 1].position, CourseList[i].CheckPoint[j].position));
                }
                StageLength[i].Reverse();
            }
            GameController.Instance.SetCheckData(this); 
        }
    }

    /// <summary>
    /// プレイヤーに最も近いコースを調べる
    /// </summary>
    /// <param name="position">プレイヤー位置</param>
    public void UpdateCourse(Vector3 position)
    {
        // Starting at 100 means a course whose reference checkpoint is 100 units or farther away
        // never wins, and NearCourseNum then keeps its old value; ties keep the earlier course.
        float min = 100;
        float distance = 0;
        for (int i = 0; i < CourseList.Count; i++)
        {

            // The reference is the checkpoint before CheckPointNum, or checkpoint 0 while that
            // count is still zero.
            if (CheckPointNum[i] - 1 < 0)
            {
                distance = Vector3.Distance(position, CourseList[i].CheckPoint[CheckPointNum[i]].position);
            }
            else
            {
                distance = Vector3.Distance(position, CourseList[i].CheckPoint[CheckPointNum[i] - 1].position);
            }
            if (min > distance)
            {
                min = distance;
                NearCourseNum = i;
            }
        }
    }

}
