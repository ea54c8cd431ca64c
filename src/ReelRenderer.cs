/*
 * Animates a five-column reel and then presents the wins of a SpinResult. OnEnable stacks four
 * sprites per column in a DoubleQueue, with the front sprite lowest. FixedUpdate scrolls each
 * column whose bit is set in spinning, moves a sprite that falls below the panel to the top, and
 * in the last turns gives it the result symbols. Spin sets those bits column by column, waits for
 * the last column and starts showWins, which loops the win animations until waitTime returns to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReelRenderer : MonoBehaviour
{
    public GameObject spritePrefab;
    public GameObject linePrefab;
    public GameObject reelArea;
    public GameObject linesArea;

    public float spaceBetween;

    /// <summary>
    /// Top scroll speed in local units per second; FixedUpdate adds REEL_ACCELERATION on each fixed
    /// step, so a column reaches it after 5000 / 20 = 250 steps.
    /// </summary>
    private static readonly int REEL_SPEED = 5000;
    private static readonly int REEL_ACCELERATION = 20;
    /// <summary>
    /// Number of sprite recycles before a column stops; recycles REEL_TURNS - 3 to REEL_TURNS - 1
    /// carry the result symbols.
    /// </summary>
    private static readonly int REEL_TURNS = 30;
    private static readonly float REEL_DELAY = 0.3f;
    private static readonly int REEL_COLUMNS = 5;

    private int[] reelSpeeds = new int[REEL_COLUMNS];
    private int[] turns = new int[REEL_COLUMNS];

    /// <summary>
    /// One queue per column, ordered bottom to top: the front is the lowest sprite and Last the
    /// highest.
    /// </summary>
    private List<DoubleQueue<UISprite>> symbols = new List<DoubleQueue<UISprite>>();
    private List<List<Symbol>> resultReel;

    public enum AnimType
    {
        none,
        scatter,
        bonus
    };

    /// <summary>
    /// Queue that remembers the most recently enqueued item, so a recycled sprite can be placed
    /// directly above the current top sprite. Its Enqueue and Dequeue hide the base methods, so
    /// they run only when called through a DoubleQueue reference.
    /// </summary>
    private class DoubleQueue<T> : Queue<T>
    {
        public DoubleQueue(int capacity) : base(capacity) { }
        public T Last { get; private set; }
        public void Enqueue(T obj)
        {
            Last = obj;
            base.Enqueue(obj);
        }
        public T Dequeue()
        {
            if (Count == 1)
                Last = default(T);
            return base.Dequeue();
        }
    }

    private bool displayLines;
    private float lowerY;
    /// <summary>
    /// Bit mask of moving columns: when bit i (value 1 &lt;&lt; i) is set, column i is scrolling.
    /// </summary>
    private int spinning;
    /// <summary>
    /// Flag for showWins: 1 while win animations loop; Spin and OnDisable set it to 0, which ends
    /// that loop at its next check.
    /// </summary>
    private float waitTime;
    private float spriteSize;

    private void OnEnable()
    {
        float panelHeight = reelArea.GetComponent<UIPanel>().height;

        // Three visible rows fill the panel height, and lowerY is its bottom edge; with a panel
        // 600 high, spriteSize is 200 and lowerY is -300.
        spriteSize = panelHeight / 3;
        lowerY = -panelHeight / 2;

        float reelX = -spriteSize * 2 - spaceBetween * 2;
        // The first centre lies half a sprite below the bottom edge, so that sprite sits entirely
        // below the panel; with the numbers above, the four centres are -400, -200, 0 and 200,
        // giving one spare sprite and three visible rows.
        float spriteY = lowerY - spriteSize / 2;

        for (int i = 0; i < REEL_COLUMNS; i++)
        { //Column index
            var localQueue = new DoubleQueue<UISprite>(REEL_COLUMNS);
            symbols.Add(localQueue);
            for (int j = 0; j < 4; j++)
            { //row index
                var newSymbol = Instantiate(spritePrefab).GetComponent<UISprite>();

                localQueue.Enqueue(newSymbol);
                newSymbol.transform.SetParent(reelArea.transform);
                newSymbol.transform.localScale = Vector3.one;
                newSymbol.transform.localPosition = new Vector3(reelX, spriteY, reelArea.transform.position.z);
                newSymbol.width = (int)spriteSize; newSymbol.height = (int)spriteSize;
                newSymbol.spriteName = SymbolMap.GetRandomSymbol().ImageFile;
                spriteY += spriteSize;
            }
            reelX += spriteSize + spaceBetween;
            spriteY = lowerY - spriteSize / 2;
        }
    }

    private void OnDisable()
    {
        // Clears the queues, destroys every sprite and drawn line, and resets the spin state so
        // the next OnEnable builds a fresh reel.
        symbols.Clear();
        List<GameObject> allChildren = new List<GameObject>();
        foreach (Transform child in reelArea.transform)
        {
            allChildren.Add(child.gameObject);
        }
        foreach (Transform child in linesArea.transform)
        {
            allChildren.Add(child.gameObject);
        }
        allChildren.ForEach(child => Destroy(child));

        waitTime = 0;
        spinning = 0;
        displayLines = false;
        for (int i = 0; i < REEL_COLUMNS; i++)
        {
            reelSpeeds[i] = 0;
            turns[i] = 0;
        }

    }

    private void FixedUpdate()
    {
        if (spinning > 0)
        {
            int current = 1;
            for (int i = 0; i < symbols.Count; i++)
            {
                DoubleQueue<UISprite> localQueue = symbols[i];
                if ((spinning & current) == current)
                {
                    if (reelSpeeds[i] < REEL_SPEED)
                        reelSpeeds[i] += REEL_ACCELERATION;
                    foreach (UISprite sprite in localQueue)
                    {
                        var spriteY = sprite.transform.localPosition;
                        sprite.transform.localPosition = new Vector3(spriteY.x, spriteY.y - reelSpeeds[i] * Time.deltaTime, spriteY.z);
                    }
                    if (localQueue.Peek().transform.localPosition.y + (localQueue.Peek().height / 2f) < lowerY)
                    {
                        turns[i]++;
                        var lastY = localQueue.Last.transform.localPosition;
                        // The sprite that left the bottom is placed one sprite height above Last
                        // and then rotated to the back of the queue, so the column stays one
                        // continuous stack.
                        localQueue.Peek().transform.localPosition = new Vector3(lastY.x, lastY.y + localQueue.Last.height, lastY.z);
                        // Turns 27, 28 and 29 load resultReel[i][2], [1] and [0] in that order, so
                        // row 2 ends at the bottom and row 0 at the top; every other turn,
                        // including the final one, gets a random filler symbol.
                        if (turns[i] < REEL_TURNS - 3 || turns[i] == REEL_TURNS)
                        {
                            localQueue.Peek().spriteName = SymbolMap.GetRandomSymbol().ImageFile;
                        }
                        else
                        {
                            localQueue.Peek().spriteName = resultReel[i][REEL_TURNS - turns[i] - 1].ImageFile;
                        }
                        localQueue.Enqueue(localQueue.Dequeue());
                    }

                    // On the last turn the bit is cleared and the whole column shifts up by
                    // stopDelta, which puts the front sprite's bottom edge on lowerY. The three
                    // result sprites then sit exactly on the visible rows, with the filler above
                    // them.
                    if (turns[i] >= REEL_TURNS)
                    {
                        spinning ^= current;
                        var stopDelta = (lowerY - localQueue.Peek().transform.localPosition.y) + (localQueue.Peek().height / 2f);
                        SoundManager.Instance.playSpinStopSound();
                        foreach (UISprite sprite in localQueue)
                        {
                            var newY = sprite.transform.localPosition;
                            sprite.transform.localPosition = new Vector3(newY.x, newY.y + stopDelta, newY.z);
                        }
                    }
                }
                current *= 2;
            }
        }
    }

    public IEnumerator Spin(SpinResult result)
    {
        resultReel = result.Reel;
        waitTime = 0;
        for (int i = 0; i < REEL_COLUMNS; i++)
        {
            reelSpeeds[i] = 0;
            turns[i] = 0;
        }
        SoundManager.Instance.toggleSpinSound();
        for (int column = 0, bitmask = 1; column < REEL_COLUMNS; column++, bitmask *= 2)
        {
            yield return new WaitForSeconds(REEL_DELAY);
            spinning |= bitmask;
        }

        // Only column 4 is awaited; it starts last, and every column makes the same number of
        // turns.
        while (turns[REEL_COLUMNS - 1] != REEL_TURNS)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        SoundManager.Instance.toggleSpinSound();
        StartCoroutine(showWins(result));
    }

    public void removeAnimations(List<TileAnim> anims, AnimType type)
    {
        foreach (TileAnim ani in anims)
        {
            if (type == AnimType.scatter)
            {
                ani.cancelScatterAnim();
            }
            else if (type == AnimType.bonus)
            {
                ani.cancelBonusAnim();
            }
            else if (type == AnimType.none)
            {

                ani.cancelAnimation();
            }
        }
    }

    private IEnumerator showWins(SpinResult result)
    {
        if (result.PayingGroups.Count == 0 && result.ScatterPosition == null && result.BonusPosition == null)
            yield break;

        waitTime = 1;
        SoundManager.Instance.playCashOutSound();

        List<TileAnim> scatterList = new List<TileAnim>();
        List<TileAnim> bonusList = new List<TileAnim>();
        List<GameObject> bonusLine = new List<GameObject>();

        if (result.ScatterPosition != null)
        {
            var scatterGroup = result.ScatterPosition;
            foreach (var pos in scatterGroup)
            {
                // Queue enumeration runs from the bottom sprite up, so 3 - Row steps reach the
                // sprite on that row: row 2 is the first sprite and row 0 the third.
                var it = symbols[pos.Column].GetEnumerator();
                for (int i = 0; i < 3 - pos.Row; i++)
                    it.MoveNext();
                scatterList.Add(it.Current.gameObject.GetComponent<TileAnim>());
            }
        }

        if (result.BonusPosition != null)
        {
            var bonusGroup = result.BonusPosition;
            bonusLine = drawLine(LinePaths.GetLine(bonusGroup.LineNumber), spriteSize, LinePaths.GetLineColor(bonusGroup.LineNumber));
            foreach (var pos in bonusGroup.ReelPositions)
            {
                var it = symbols[pos.Column].GetEnumerator();
                for (int j = 0; j < 3 - pos.Row; j++)
                    it.MoveNext();
                bonusList.Add(it.Current.gameObject.GetComponent<TileAnim>());
            }
        }
        // Each pass plays the scatters, then the bonus, then every paying line in turn, and
        // repeats until waitTime becomes 0. Cancellation is checked only after each animation
        // round, so it takes effect up to one round late.
        while( waitTime != 0)
        {
            if (scatterList.Count > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Every sprite except the last starts its animation without waiting; yielding
                    // on the last one's coroutine makes a round last as long as that animation.
                    for (int j = 0; j < scatterList.Count - 1; j++)
                    {
                        scatterList[j].StartCoroutine("scatterAnimation");
                    }

                    yield return scatterList[scatterList.Count - 1].StartCoroutine("scatterAnimation");

                    if (waitTime == 0)
                    {
                        removeLines(bonusLine);
                        yield break;
                    }
                }
                yield return new WaitForSeconds(0.2f);
            }

            if (bonusList.Count > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < bonusList.Count - 1; j++)
                    {
                        bonusList[j].StartCoroutine("bonusAnimation");
                    }

                    yield return bonusList[bonusList.Count - 1].StartCoroutine("bonusAnimation");

                    if (waitTime == 0)
                    {
                        removeLines(bonusLine);
                        yield break;
                    }
                }
                removeLines(bonusLine);
                yield return new WaitForSeconds(0.2f);
            }

            foreach (var group in result.PayingGroups)
            {
                List<TileAnim> winList = new List<TileAnim>();

                var lines = drawLine(LinePaths.GetLine(group.LineNumber), spriteSize, LinePaths.GetLineColor(group.LineNumber));

                foreach (var pos in group.ReelPositions)
                {
                    var it = symbols[pos.Column].GetEnumerator();
                    for (int j = 0; j < 3 - pos.Row; j++)
                        it.MoveNext();
                    winList.Add(it.Current.gameObject.GetComponent<TileAnim>());
                }

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < winList.Count - 1; j++)
                    {
                        winList[j].StartCoroutine("normalAnimation");
                    }
                    yield return winList[winList.Count - 1].StartCoroutine("normalAnimation");
                    // Flipping the line objects after every round makes the payline blink: hidden
                    // after the first round, shown after the second and hidden after the third,
                    // before removal.
                    toggleLinesActive(lines);

                    yield return new WaitForSeconds(0.1f);
                    if (waitTime == 0)
                    {
                        removeLines(lines);
                        yield break;
                    }
                }
                removeLines(lines);
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    /// <summary>
    /// Builds the segments for one payline under linesArea and returns every created object, so the
    /// caller can blink or destroy them. Points added at column -1 and column 5, on the rows of the
    /// two ends, extend the line past both edges of the reel. A five-point path gives six segments
    /// and twelve objects: one line and one glow each.
    /// </summary>
    List<GameObject> drawLine(List<ReelPosition> positions, float spriteSize, Color color)
    {
        List<ReelPosition> localPositions = new List<ReelPosition>(positions);
        List<GameObject> lines = new List<GameObject>();
        localPositions.Insert(0, new ReelPosition(-1, positions[0].Row));
        localPositions.Add(new ReelPosition(REEL_COLUMNS, positions[positions.Count - 1].Row));

        for (int i = 0, e = localPositions.Count - 1; i < e; i++)
        {
            var from = localPositions[i];
            var to = localPositions[i + 1];
            var line = Instantiate(linePrefab);
            line.transform.SetParent(linesArea.transform);
            line.transform.localScale = Vector3.one;
            line.transform.localPosition = new Vector3((from.Column - 2) * (spriteSize + 32), (-from.Row + 1) * spriteSize, 0);
            UITexture tex = line.GetComponent<UITexture>();
            lines.Add(tex.gameObject);
            color.a = 0.6f;
            tex.color = color;
            // With x = (Column - 2) * (spriteSize + spaceBetween) and y = (1 - Row) * spriteSize,
            // column 2 lies at x 0 as in OnEnable; with spriteSize 200, row 0 sits at y 200 and
            // row 2 at y -200, matching the visible sprite rows.
            Vector2 fromVector = new Vector2((from.Column - 2) * (spriteSize + spaceBetween), (-from.Row + 1) * spriteSize);
            Vector2 toVector = new Vector2((to.Column - 2) * (spriteSize + spaceBetween), (-to.Row + 1) * spriteSize);
            makeLine(tex, fromVector, toVector);

            var glowLine = Instantiate(linePrefab);
            glowLine.transform.SetParent(linesArea.transform);
            glowLine.transform.localScale = Vector3.one;
            glowLine.transform.localPosition = new Vector3((from.Column - 2) * (spriteSize + spaceBetween), (-from.Row + 1) * spriteSize, 0);
            UITexture glow = glowLine.GetComponent<UITexture>();
            lines.Add(glow.gameObject);
            color.a = 0.65f;
            glow.color = color;
            // The cast applies before the division, so a 200-unit sprite gives a 4 by 4 dot at
            // each segment's start point.
            glow.height = (int)spriteSize / 50;
            glow.width = (int)spriteSize / 50;
        }
        return lines;
    }

    void toggleLinesActive(List<GameObject> lines)
    {
        foreach (var line in lines)
        {
            line.SetActive(!line.activeSelf);
        }
    }
    void removeLines(List<GameObject> lines)
    {
        foreach (var line in lines)
        {
            Destroy(line);
        }
    }

    /// <summary>
    /// Stretches the texture between two points: its width becomes their distance, it is centred on
    /// the midpoint by moving half that distance, and it is rotated about z.
    /// </summary>
    void makeLine(UITexture tex, Vector2 from, Vector2 to)
    {
        Vector3 fromV3 = new Vector3(from.x, from.y, 0);
        Vector3 toV3 = new Vector3(to.x, to.y, 0);
        var distance = Vector3.Distance(fromV3, toV3);
        Vector3 dir = fromV3 - toV3;
        float angle = 0;
        // Vector3.Angle is unsigned, so the reference axis depends on direction. Rising from (0,0)
        // to (200,200), dir is (-200,-200), which is 45° from left; a falling segment gives 135°
        // from right, the same as -45° for a centred bar. A level segment gives 180°, which is
        // horizontal.
        if (dir.y < 0)
        {
            angle = Vector3.Angle(Vector3.left, dir);
        }
        else
        {
            angle = Vector3.Angle(Vector3.right, dir);
        }
        tex.width = (int)distance;
        fromV3 = Vector3.MoveTowards(fromV3, toV3, distance / 2);
        tex.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        tex.transform.localPosition = fromV3;
    }
}
