/*
 * Draws a single strand as a 30-vertex LineRenderer curve through three control points and lets
 * input bend, shorten or lengthen it. Swirl drags the control point nearest the pointer and pulls
 * the others along. Cut shortens the curve at the sampled point nearest a touch, and Grow
 * lengthens it while a touch stays near the base. Each change ends in UpdatePositions, which
 * resamples the curve in the line renderer's local space.
 */
using UnityEngine;

public class Jiggle : MonoBehaviour {

    private LineRenderer lineRenderer;
    private int lengthOfLineRenderer = 30;

    public float length = 1.0f;
    /// <summary>
    /// Only p[0], p[1] and p[2] feed LagrangeStep and Swirl.
    /// </summary>
    public Vector2[] p = new Vector2[4];

    private void Start()
    {
        this.lineRenderer = GetComponent<LineRenderer>();
        this.lineRenderer.SetVertexCount(lengthOfLineRenderer);
        this.lineRenderer.SetWidth(0.08f, 0.08f);

        this.length = 1.0f;
        this.p[0] = new Vector2(0.0f, 0.0f);
        // These points are collinear, so the starting curve is the straight segment x = 0, y =
        // 0.66 t.
        this.p[1] = new Vector2(0.0f, 0.33f * length);
        this.p[2] = new Vector2(0.0f, 0.66f * length);
        this.p[3] = new Vector2(0.0f, 1.0f * length);

        this.UpdatePositions();
    }

    public void Swirl(Vector3 mousePosition, Vector3 previousMousePosition)
    {
        mousePosition = this.lineRenderer.transform.InverseTransformPoint(mousePosition);
        previousMousePosition = this.lineRenderer.transform.InverseTransformPoint(previousMousePosition);
        Vector2 delta = new Vector2(mousePosition.x - previousMousePosition.x, mousePosition.y - previousMousePosition.y);
        
        float minDistanceToPoint = 50.0f;
        int pointIndex = -1;

        // Finds the nearest of p[0] to p[2]; the starting distance of 50 leaves pointIndex at -1
        // when all are farther, which the 0.3 check below rejects.
        for (int i = 0; i < 3; i++)
        {
            float d = Vector2.Distance(this.p[i], mousePosition);
            if (d < minDistanceToPoint)
            {
                minDistanceToPoint = d;
                pointIndex = i;
            }
        }

        if (minDistanceToPoint > 0.3f)
        {
            //No close point, abort
            return;
        }

        // A grab within 0.1 of the base moves p[1] instead, and a grab between 0.1 and 0.3 from it
        // does nothing, so p[0] never moves.
        if (pointIndex == 0)
        {
            if (minDistanceToPoint < 0.1f)
            {
                pointIndex = 1;
            }
            else
            {
                //Can't cut near base
                return;
            }
        }

        for (int i = 1; i < 3; i++)
        {
            if (i != pointIndex)
            {
                // Points that are not grabbed move by delta times 0.25 * i * i: p[1] by a quarter
                // of delta and p[2] by all of it, so grabbing p[1] moves both p[1] and p[2] by the
                // full delta.
                this.p[i] += delta * 0.25f * i * i;
            }
        }
        this.p[pointIndex] += delta;
		
        // Limits each segment to 0.3 by pulling the outer point back along it, working outward;
        // p[1] at (0, 0.6) with the base at the origin becomes (0, 0.3), and p[2] is then measured
        // from that.
        for (int i = 0; i < 2; i++)
        {
            float d = Vector2.Distance(this.p[i], this.p[i + 1]);
            if (d > 0.3f)
            {
                this.p[i + 1] = this.p[i] + (this.p[i + 1] - this.p[i]) * (0.3f / d);
            }
        }
		
		this.UpdatePositions();
    }

    private void UpdatePositions()
    {
        float t = 0.0f;
        // t runs from 0 to length minus one step in 30 steps; past t = 1 the curve extrapolates
        // beyond p[2], which is how Grow makes the strand longer than its control points.
        float increment = length / this.lengthOfLineRenderer;
        for (int i = 0; i < this.lengthOfLineRenderer; i++)
        {
            float z = 0.0f;
            Vector2 point = LagrangeStep(t);
        
            Vector3 pos = new Vector3(point.x, point.y, z);
            lineRenderer.SetPosition(i, pos);
            t += increment;
        }
    }

    private Vector2 LagrangeStep(float t)
    {
		// equal steps
        float[] T= {0, 0.5f, 1};
        // Lagrange basis weights for the nodes 0, 0.5 and 1, so the curve passes through p[0] at t
        // = 0, p[1] at t = 0.5 and p[2] at t = 1.
        float[] l = new float[3];

        for (int j = 0; j < 3; j++)
        {
            float temp = 1;
        
            for (int k = 0; k < 3; k++)
            {
                if (j != k)
                {
                    temp = temp * (t - T[k]) / (T[j] - T[k]);
                }
            }

            l[j] = temp;
        }

        Vector2 res = new Vector2(0, 0);

        for (int j = 0; j < 3; j++)
        {
            res += p[j] * l[j];
        }

        return res;
    }

    public void Cut(Vector3 worldPos)
    {
        Vector3 mousePos = this.lineRenderer.transform.InverseTransformPoint(worldPos);

        float minDistanceToLine = 50.0f;
        float nearestT = 0.0f;
        float increment = length / this.lengthOfLineRenderer;
        float t = 0.0f;

        // Sampling starts one step in, so t = 0 is never picked; with length 1 and sample 15
        // nearest, nearestT is 0.5 and the curve is redrawn over 0 to 0.5.
        for (int i = 0; i < lengthOfLineRenderer; i++)
        {
            t += increment;
            Vector2 point = LagrangeStep(t);
            float d = Vector2.Distance(mousePos, point);

            if (d < minDistanceToLine)
            {
                nearestT = t;
                minDistanceToLine = d;
            }
        }

        if (minDistanceToLine < 0.2f)
        {
            length = nearestT;
            if (length < 0.1f)
            {
                length = 0.1f;
            }

            UpdatePositions();
        }
    }

    public void Grow(Vector3 worldPos)
    {
        Vector3 mousePos = this.lineRenderer.transform.InverseTransformPoint(worldPos);

        // Only touches within 0.2 of the local origin count; each call adds 0.01 to length, up to
        // a cap of 2.0.
        if (Vector2.Distance(mousePos, Vector2.zero) < 0.2f)
        {
            length += 0.01f;
            if (length > 2.0f)
            {
                length = 2.0f;
            }

            UpdatePositions();
        }
    }
}
