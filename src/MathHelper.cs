using UnityEngine;

using System;

public static class MathHelper
{
    /// <summary>
    /// Not Tested Yet
    /// </summary>
    public static Color IntToColor(int value)
    {
        int r, g, b;

        // Packed as 0xRRGGBB; bits above 24 and alpha are ignored, so 0xFF8000 gives (1, 0.5, 0).
        r = (value >> 16) & 255;
        g = (value >> 8) & 255;
        b = value & 255;

        return new Color(r / 255f, g / 255f, b / 255f);
    }


    /// <summary>
    /// Not Tested Yet
    /// </summary>
    public static int ColorToInt(Color color)
    {

        var r = Mathf.RoundToInt(color.r * 255);
        var g = Mathf.RoundToInt(color.g * 255);
        var b = Mathf.RoundToInt(color.b * 255);

        // Inverse of IntToColor; channels outside 0 to 1 overflow into neighbouring bytes.
        return (r << 16) + (g << 8) + (b);
    }

    /// <summary>
    /// Not Tested Yet
    /// </summary>
    public static Color GetAvgColor(Texture2D img, params Color[] colors)
    {
        Color32[] pixels = img.GetPixels32();
        Color avgColor;
        // The do-while assumes at least one pixel; an empty array indexes at minus one and throws.
        int i = pixels.Length;
        float red = 0;
        float green = 0;
        float blue = 0;
        do
        {
            i--;
            red += pixels[i].r;
            green += pixels[i].g;
            blue += pixels[i].b;

        } while (i > 0);

        i = pixels.Length;
        // Averages are of byte channels, so the result is 0 to 255 per channel before Color32
        // conversion; alpha is zero.
        avgColor = new Color32((byte)(red / i), (byte)(green / i), (byte)(blue / i), 0);

        //In case we want to calculate Avg Color with another predefined colors
        if (colors.Length > 0)
        {
            // The image average and the supplied colours' average are weighted equally regardless
            // of how many colours are given.
            return (avgColor + GetColorsAvg(colors)) * 0.5f;
        }
        else
        {
            return avgColor;
        }

    }


    /// <summary>
    /// Not Tested Yet
    /// </summary>
    public static Color GetColorsAvg(params Color[] colors)
    {
        // An empty array throws on the first index, as the do-while runs once before checking.
        int i = colors.Length;
        float red = 0;
        float green = 0;
        float blue = 0;
        do
        {
            i--;
            red += colors[i].r;
            green += colors[i].g;
            blue += colors[i].b;

        } while (i > 0);

        i = colors.Length;
        return new Color(red / i, green / i, blue / i, 0);

    }



    public static float ToNewRange(float OldValue, float OldMin, float OldMax, float NewMin, float NewMax)
    {
        // Linear remap, e.g. 5 in 0..10 to 100..200 gives 150; OldMax equal to OldMin divides by
        // zero.
        return (((OldValue - OldMin) * (NewMax - NewMin)) / (OldMax - OldMin)) + NewMin;
    }


    public static string FormattedTime(float seconds)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        // The cast happens before division, so 125.7 seconds gives 2 minutes and 5 seconds, shown
        // as 02:05.
        int minutes = (int)seconds / 60;
        seconds %= 60;
        seconds = (float)System.Math.Floor(seconds);

        if (minutes < 10)
        {
            builder.Append("0" + minutes.ToString());
        }
        else
        {
            builder.Append(minutes.ToString());
        }

        builder.Append(":");

        if (seconds < 10)
        {
            builder.Append("0" + ((int)seconds).ToString());
        }
        else
        {
            builder.Append(((int)seconds).ToString());
        }

        return builder.ToString();
    }



    /// <summary>
    /// fwd: vecteur forward du vehicule, targetDir, vecteur qui pointe la cible, et l'up
    /// <para></para>
    /// Cette méthode envoi 1 ou -1 selon la direction de la cible. Rotation à droite ou à gauche.
    /// Si envoie 0.0f, la cible est droit devant.
    /// </summary>
    public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        // Sign of the cross product projected on up tells left from right; parallel or opposite
        // vectors give 0.
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0.0f)
        {
            return 1.0f;
        }
        else if (dir < 0.0f)
        {
            return -1.0f;
        }
        else
        {
            return 0.0f;
        }
    }

    /// <summary>
    /// Cette methode retourne un angle horizontal entre deux positions,
    /// sur le plan XZ.
    /// </summary>
    public static float AngleXZ(Vector3 from, Vector3 to)
    {
        // Measured from the x axis toward z, in degrees from -180 to 180, for the vector pointing
        // from to towards from.
        return Mathf.Atan2(from.z - to.z, from.x - to.x) *180f/ Mathf.PI;
    }



    public static float PerpProductXZ(Vector3 v1, Vector3 v2)
    {
        return PerpProduct(v1.x, v1.z, v2.x, v2.z);
    }

    public static float PerpProduct(Vector2 v1, Vector2 v2)
    {
        return PerpProduct(v1.x, v1.y, v2.x, v2.y);
    }

    /// <summary>
    /// 2D cross product; zero means the vectors are parallel.
    /// </summary>
    public static float PerpProduct(float v1_x, float v1_y, float v2_x, float v2_y)
    {
        return (v1_x * v2_y) - (v1_y * v2_x);
    }




    /// <summary>
    ///two directions are given, each with a position vector indicating the position in space for which the ray passes and a direction vector 
    /// </summary>
    public static Vector3 IntersectionPointXZ(Vector3 v1Pos, Vector3 v1Dir, Vector3 v2Pos, Vector3 v2Dir)
    {
        Vector3 tempPos;

        //Substraction of two vectors.
        tempPos.x = v2Pos.x - v1Pos.x;
        tempPos.z = v2Pos.z - v1Pos.z;
        tempPos.y = 0;

        // https://fr.wikipedia.org/wiki/Produit_scalaire

        float s = MathHelper.PerpProductXZ(tempPos, v2Dir) / MathHelper.PerpProductXZ(v1Dir, v2Dir);

        Vector3 intersection;

        intersection.x = v1Pos.x + v1Dir.x * s;
        intersection.z = v1Pos.z + v1Dir.z * s;
        intersection.y = 0;

        return intersection;

    }


    /// <summary>
    /// Unlike Mathf.Lerp, t is not clamped, so t of 2 extrapolates past v1.
    /// </summary>
    public static float LerpOverThanRange(float v0, float v1, float t) { return (1 - t) * v0 + t * v1; }




    ///<param name="curve">Courbe</param>
    ///<param name="expectedValue">Valeur attendue, craché par la courbe</param>
    ///<param name="iterationCount">Nombre d'itération a faire</param>
    ///<param name="maxDistanceFromExpectedValue">Valeur de tolérance, l'eciter augmente le temps de réponse</param> 
    public static float CurveBinarySearchForTime(AnimationCurve curve, float expectedValue, int iterationCount, float maxDistanceFromExpectedValue, float CurveMultipler = 1f)
    {

        float halfT;
        float top = 1;
        float bottom = 0;

        float expectedValueMax = expectedValue + Mathf.Abs( maxDistanceFromExpectedValue );
        float expectedValueMin = expectedValue - Mathf.Abs( maxDistanceFromExpectedValue );

        float v;



        do
        {
            halfT = (top + bottom) * 0.5f;
            v = curve.Evaluate(halfT) * CurveMultipler;

            // Accepts any value within the tolerance band instead of an exact match.
            if (v <= expectedValueMax && v >= expectedValueMin)
            {
                return halfT;
            }

            if (v < expectedValue)
            {
                bottom = halfT;
            }
            else if(v > expectedValue)
            {
                top = halfT;
            }

            // An iterationCount of zero or less never reaches zero here and loops until the curve
            // hits the band.
            iterationCount--;

        } while (iterationCount != 0);

        Debug.LogError("Can not find Value closect is: " + v);
        return float.NaN;

    }

    /// <summary>
    /// Find the value with the largest magnitude in array
    /// </summary>
    public static float MaxValue(params float[] values)
    {

        // An empty array throws; ties keep the first value, and the sign is kept.
        var v = values[0];

        if (values.Length > 1)
        {
            for (int i = 1, length = values.Length; i < length; i++)
            {
                if (Mathf.Abs(v) < Mathf.Abs(values[i]))
                {
                    v = values[i];
                }
            }
        }

        return v;
    }

    public static void RotateInOtherSpace(Transform target, float x, float y, float z, Transform space)
    {

        Vector3 _up = space.TransformVector(Vector3.up);
        Vector3 _right = space.TransformVector(Vector3.right);
        Vector3 _forward = space.TransformVector(Vector3.forward);


        // Rotations are applied in world terms about the space's axes: y first, then x, then z.
        target.rotation = Quaternion.AngleAxis(z, _forward) * Quaternion.AngleAxis(x, _right) * Quaternion.AngleAxis(y, _up) * target.rotation;

    }


    ///<summary>
    /// Retourne une valeur absolue d'un Vector3
    /// </summary>
    ///<param name="vector3">vector à modifier</param>
    public static Vector3 AbsVector(Vector3 vector3)
    {

        vector3.x = Mathf.Abs(vector3.x);
        vector3.y = Mathf.Abs(vector3.y);
        vector3.z = Mathf.Abs(vector3.z);

        return vector3;
    }



    /// <summary>
    /// Permet de trouvé la position la plus proche d'un point fourni et des bordures d'un box qui le contient.
    /// </summary>
    public static Vector3 ClampBound(Bounds range, Vector3 point)
    {

        point.x = Mathf.Clamp(point.x, range.min.x, range.max.x);
        point.y = Mathf.Clamp(point.y, range.min.y, range.max.y);
        point.z = Mathf.Clamp(point.z, range.min.z, range.max.z);

        return point;
    }

    /// <summary>
    /// Not tested yet
    /// Give you an exact value equivalent in pixel
    /// </summary>
    public static float Centimeter2Pixel(float Centimeter)
    {
        return (Centimeter * GetDPI()) / 2.54f;
    }

    /// <summary>
    /// Not tested yet
    /// Give you an exact value equivalent in Centimeter to pixel value 
    /// </summary>
    public static float Pixel2Centimeter(float pixel)
    {
        return (pixel * 2.54f) / GetDPI();
    }


    /// <summary>
    /// return pixel per inch - the provided value from the Emulator 112.25 is not correct & useful 
    /// </summary>
    static float GetDPI()
    {
        // Screen.dpi returns 0 when unknown, so a fallback density avoids dividing by zero.
        return Screen.dpi != 0 ? Screen.dpi : 280f ;
    }

}
