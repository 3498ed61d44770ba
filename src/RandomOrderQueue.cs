/*
 * Hands out candidates in shuffled rounds, reshuffling the full list once a round is used up, and
 * avoids giving the same candidate twice in a row.
 */
using System.Collections.Generic;

public class RandomOrderQueue<T> where T : class
{
    private IList<T> allCandidates;
    private List<T> queue;
    private T previousPick;
    private bool hadPickBefore;

    public RandomOrderQueue(IList<T> candidates)
    {
        allCandidates = candidates;
        queue = RandomUtility.Shuffle(candidates);
    }

    public T GetNext()
    {
        // With one candidate a repeat is unavoidable, so it is returned directly.
        if (allCandidates.Count == 1)
        {
            return allCandidates[0];
        }

        if (allCandidates.Count == 0)
        {
            return null;
        }

        if (queue.Count == 0)
        {
            queue = RandomUtility.Shuffle(allCandidates);
        }

        var pick = queue[0];
        queue.RemoveAt(0);

        // A repeat can occur only at a round boundary; the pick goes to the back and the next
        // candidate is taken.
        if (hadPickBefore)
        {
            if (pick == previousPick)
            {
                queue.Add(pick);
                pick = queue[0];
                queue.RemoveAt(0);
            }
        }

        hadPickBefore = true;
        previousPick = pick;

        return pick;
    }
}
