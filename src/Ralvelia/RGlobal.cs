using UnityEngine;

namespace Ralvelia {
public static class RGlobal {
  
  /// <summary>
  /// Angles in this file are radians; each constant is the named number of degrees converted, e.g.
  /// DEGREES_90 is pi/2.
  /// </summary>
  public const float DEGREES_360 = 6.2831855f;
  public const float DEGREES_315 = 5.4977875f;
  public const float DEGREES_270 = 4.712389f;
  public const float DEGREES_225 = 3.926991f;
  public const float DEGREES_180 = 3.1415927f;
  public const float DEGREES_135 = 2.3561945f;
  public const float DEGREES_120 = 2.0943952f;
  public const float DEGREES_90 = 1.5707964f;
  public const float DEGREES_60 = 1.0471976f;
  public const float DEGREES_45 = 0.7853982f;
  public const float DEGREES_30 = 0.5235988f;
  public const float DEGREES_22_5 = 0.3926991f;
  public const float DEGREES_15 = 0.2617994f;
  public const float DEGREES_5 = 0.08726647f;
  public const float DEGREES_1 = 0.017453292f;
  public const float DEGREES_0 = 0.0f;
  
  /// <summary>
  /// Duration, in seconds, shared by fades.
  /// </summary>
  public const float FADE_TIME = 0.25f;
  
  /// <summary>
  /// Rounds up to the next multiple of inc, e.g. value 41, inc 20 gives 60; exact multiples are
  /// kept. Negative values truncate toward zero, so -41 with inc 20 gives -40.
  /// </summary>
  public static float RoundUpToIncrement(float value, float inc) {
    float temp = value / inc;
    int temp_int = (int)(temp);
    if(temp - (float)(temp_int) > 0.0f) {
      temp_int = temp_int + 1;
    }
    return (float)(temp_int)*inc;
  }
  
  /// <summary>
  /// Maps value_1 linearly from range 1 onto range 2, e.g. 5 in 0..10 onto 0..100 gives 50. Not
  /// clamped, and equal range 1 ends divide by zero.
  /// </summary>
  public static float MapRange(float range_1_max, float range_1_min, float value_1, float range_2_max, float range_2_min) {
    float range_1_diff = range_1_max - range_1_min;
    float value_diff = value_1 - range_1_min;
    float pct = value_diff / range_1_diff;
    float ret_val = pct * (range_2_max - range_2_min) + range_2_min;
    return ret_val;
  }
  
  /// <summary>
  /// b_weight 0 returns a, 1 returns b; values outside 0..1 extrapolate.
  /// </summary>
  public static float WeightedAverage(float a, float b, float b_weight) {
    return (a * (1.0f - b_weight) + b*b_weight);
  }
  
  public static bool RandomBool(float chance_of_true=0.5f) {
    float x = UnityEngine.Random.Range(0.0f, 1.0f);
    // Inclusive compare, so a chance of 1 is always true and a chance of 0 is true only when the
    // roll is exactly 0.
    return (x <= chance_of_true);
  }
  
  // creates a random vector with length 1
  public static Vector2 RandomUnitVector() {
    float angle = UnityEngine.Random.Range(0.0f, RGlobal.DEGREES_360);
    return AngleToVector(angle);
  }
  
  //factorial function
	public static long Factorial(long n) {
		// Recursive; any n at or below 1 gives 1, and long overflows past 20!.
		return (n <= 1) ? 1 : n * Factorial(n - 1);
	}//Factorial()
  
  /// <summary>
  /// Sum of 1..n, e.g. 4 gives 10; recursion depth equals n.
  /// </summary>
  public static int TriangularSum(int n) {
    if(n < 1) return 0;
    return (n <= 1) ? 1 : n + TriangularSum(n-1);
  }
  
  // random vector oriented 1 of 4 cardinal directions
  public static Vector2 RandomCardinalVector() {
    // Integer Range excludes the upper bound, so x is 0 through 3.
    int x = UnityEngine.Random.Range(0, 4);
    switch(x) {
      case 1:
        return Vector2.right;
      case 2:
        return -Vector2.up;
      case 3:
        return -Vector2.right;
      default:
        return Vector2.up;
    }
  }
  
  // returns random direction with option to avoid a given direction
  public static TileDirection RandomTileDirection(TileDirection except_td = TileDirection.NUM) {
    int random = UnityEngine.Random.Range(0, 4);
    // Rolling the excluded direction shifts to the next one, so the direction after except_td
    // comes up twice as often as the others. The default NUM never matches 0 through 3.
    if((int)(except_td) == random) {
      random = (random + 1) % 4;
    }
    return (TileDirection)(random);
  }
  
  // given a rotation in radians, converts it to the closest direction
  public static TileDirection ClosestTileDirection(float rot) {
    // Brings negative angles to 0 or above before the modulo, since C# % keeps the dividend's
    // sign.
    while(rot < 0)
      rot += RGlobal.DEGREES_360;
    rot %= RGlobal.DEGREES_360;
    // Zero radians is UP and angles grow clockwise, with each quarter centred on its direction,
    // e.g. 1.6 gives RIGHT.
    if(rot <= RGlobal.DEGREES_45 || rot > DEGREES_315)
      return TileDirection.UP;
    if(rot <= RGlobal.DEGREES_135 && rot > RGlobal.DEGREES_45)
      return TileDirection.RIGHT;
    if(rot <= RGlobal.DEGREES_225 && rot > RGlobal.DEGREES_135)
      return TileDirection.DOWN;
    return TileDirection.LEFT;
  }
  
  public static Vector2 RandomVector(float x1, float x2, float y1, float y2) {
    return new Vector2(UnityEngine.Random.Range(x1, x2), UnityEngine.Random.Range(y1, y2));
  }

  // creates a vector of length 1, pointing down relative to given rotation
  // since (0, -1) is pointing down
  public static Vector2 AngleToVector(float angle) {
    Vector2 return_vec = Vector2.zero;
    // Zero radians gives (0, -1) and pi/2 gives (1, 0).
    return_vec.x = Mathf.Sin(angle);
    return_vec.y = -Mathf.Cos(angle);
    return return_vec;
  }

  // rotates a vector by radians
  public static Vector2 RotateVector(Vector2 vec, float rotation) {
    Vector2 return_vec;
    float sin = Mathf.Sin(rotation);
    float cos = Mathf.Cos(rotation);
    // Standard counter-clockwise 2D rotation matrix.
    return_vec.x = vec.x * cos - vec.y * sin;
    return_vec.y = vec.x * sin + vec.y * cos;
    return return_vec;
  }
  /// <summary>
  /// Mirror of VectorToAngle; for the same vector it returns the result shifted by pi.
  /// </summary>
  public static float VectorToAngleOld(Vector2 vec) {
    return Mathf.Atan2(-vec.x, vec.y);
  }
  
  // returns the rotation it takes to convert a vector to a point directly down
  public static float VectorToAngle(Vector2 vec) {
    // Inverse of AngleToVector: (0, -1) gives 0 and (1, 0) gives pi/2.
    return Mathf.Atan2(vec.x, -vec.y);
  }

  // returns the distance between 2 vectors
  public static float PointDistance(Vector2 vec1, Vector2 vec2) {
    Vector2 vec3 = Vector2.zero;
    vec3.x = vec1.x - vec2.x;
    vec3.y = vec1.y - vec2.y;
    return vec3.magnitude;
  }
  
  // returns the rotation it takes to convert a vector into a point at another vector
  // basically returns the rotation needed to get from vec1 to vec2
  public static float PointDirection(Vector2 vec1, Vector2 vec2) {
    float rotation;
    Vector2 difference;
    difference.x = vec1.x - vec2.x;
    difference.y = vec1.y - vec2.y;
    // Uses vec1 minus vec2 with y negated.
    rotation = Mathf.Atan2(-difference.y, difference.x);
    return rotation;
  }
  
  // attempts to return angles between -pi and pi
  public static float ClampAngle(float a1) {
    // Result ends up within -pi..pi, e.g. 4 becomes 4 - 2pi.
    float new_angle = a1 % RGlobal.DEGREES_360;
    if(new_angle > RGlobal.DEGREES_180)
      new_angle -= RGlobal.DEGREES_360;
    else if(new_angle < -RGlobal.DEGREES_180)
      new_angle += RGlobal.DEGREES_360;
    return new_angle;
  }
  
  // the difference between two angles
  // takes into account the direction shortest in rotation
  public static float AngleDiff(float a1, float a2) {
    float angle_1 = ClampAngle(a1);
    float angle_2 = ClampAngle(a2);
    float diff = angle_2 - angle_1;
    
    // A difference of pi or more goes the short way by moving angle_1 one full turn, e.g. from 3
    // to -3 gives -0.28 rather than -6.
    if(Mathf.Abs(diff) < RGlobal.DEGREES_180) {
      return diff;
    } else {
      if(angle_1 > angle_2)
        angle_1 -= RGlobal.DEGREES_360;
      else
        angle_1 += RGlobal.DEGREES_360;
      diff = angle_2 - angle_1;
      return diff;
    }
  }

  // moves an angle a fraction of the way towards another angle
  public static float RotateTowards(float start_angle, float end_angle, float amt) {
    float ang_diff = AngleDiff(start_angle, end_angle);
    // amt 0 keeps start_angle and 1 reaches end_angle; the result is not wrapped into -pi..pi.
    return start_angle + ang_diff * amt;
  }

  /// <summary>
  /// Only 1 and 2 give 2 and 4; every other input gives 1.
  /// </summary>
  public static int Pow2(int i) {
    switch(i) {
      case 1:
        return 2;
      case 2:
        return 4;
      default:
        return 1;
    }
  }
  
  public static int ConvertToInt(float f) {
    // The small bias stops a float such as 2.9999 from truncating to 2; negatives still truncate
    // toward zero.
    return (int)(f + 0.001f);
  }

  // counts the number of true bools in an array
  public static string BoolCount(bool[] b) {
    int count = 0;
    for(int i = 0; i < b.Length; i++) {
      if(b[i])
        count++;
    }
    return count.ToString();
  }
  
  public static string ToCaps(string s) {
    return s.ToUpper();
  }
  
  /// <summary>
  /// Inserts commas every three digits, e.g. 1234567 gives "1,234,567". Lower groups are zero
  /// padded; negatives fall to the last branch unformatted.
  /// </summary>
  public static string ConvertToScore(long i) {
    string ret_str = string.Empty;
    if(i >= 1000000000L) {
      ret_str += ((i - i%1000000000L) / 1000000000L).ToString();
      ret_str += ",";
      ret_str += PadThousandString(((i%1000000000L) - (i%1000000L))/1000000L);
      ret_str += ",";
      ret_str += PadThousandString(((i%1000000L) - (i%1000L))/1000L);
      ret_str += ",";
      ret_str += PadThousandString(i%1000L);
      
    } else if(i >= 1000000L) {
      ret_str += ((i - i%1000000L) / 1000000L).ToString();
      ret_str += ",";
      ret_str += PadThousandString(((i%1000000L) - (i%1000L))/1000L);
      ret_str += ",";
      ret_str += PadThousandString(i%1000L);
      
    } else if(i >= 1000L) {
      ret_str += ((i - i%1000L) / 1000L).ToString();
      ret_str += ",";
      ret_str += PadThousandString(i%1000L);
    } else {
      ret_str = i.ToString();
    }
    return ret_str;
  }
  
  /// <summary>
  /// Pads a single digit, e.g. 7 gives "07"; negatives are also prefixed.
  /// </summary>
  public static string TwoDigits(int i) {
    if(i < 10) {
      return "0" + i.ToString();
    }
    return i.ToString();
  }
  
  /// <summary>
  /// Pads to three digits, e.g. 5 gives "005".
  /// </summary>
  public static string PadThousandString(long i) {
    if(i >= 100L) {
      return i.ToString();
    } else if (i >= 10L) {
      return "0" + i.ToString();
    } else {
      return "00" + i.ToString();
    }
  }
  
  public static string FloatToPercent(float pct) {
    //add epsilon for floating point innacuracy
    pct = (pct*100.0f)+0.001f;
    return ((int)(pct)).ToString()+"%";
  }
  
  // some kind of asymptotic clamp function
  public static float SoftClamp(float input, float min, float max) {
    if (input < min) {
      return min - Mathf.Pow(min - input, 0.8f);
    } else if (input > max) {
      return max + Mathf.Pow(input - max, 0.8f);
    } else {
      return input;
    }
  }
  
  // returns the closest tick to the value given
  public static float NearestStep(float cur_value, float min, float step_value, int steps) {
    // initial 'nearest' value is at the ends
    float closest_value = min;
    // distance to nearest tick from value
    float closest_distance = Mathf.Abs(cur_value - min);
    
    for (int i = 1; i <= steps; i++) {
      float test_value = min + i*step_value;
      float test_distance = Mathf.Abs(cur_value - test_value);
      if(test_distance < closest_distance) {
        closest_value = test_value;
        closest_distance = test_distance;
      }
    }
    return closest_value;
  }
  
  // returns the given tenths counts as a time
  public static string ConvertTenthsToTime(int tenths) {
    // E.g. 754 tenths gives "1:15.4".
    int time = tenths / 10;
    int minutes = time / 60;
    time %= 60;
    tenths %= 10;
    return minutes.ToString()+":"+(time < 10?"0":string.Empty)+
      time.ToString()+"."+tenths.ToString();
  }
  
  // given a time, converts it into a string
  // handles negative numbers
  public static string ConvertFloatTo2Dec(float time, bool neg = false) {
    // Negatives show "-.--" unless neg is set; the recursive call then formats the absolute value.
    if(time < 0.0f) {
      if(neg) {
        return "-"+ConvertFloatTo2Dec(-time);
      } else {
        return "-.--";
      }
    }
    string return_val = ((int)(time)).ToString();
    
    // Truncates rather than rounds, so float error can show 1.29 for 1.3.
    float hundreds = 100.0f * (time - ((int)(time)));
    int convert_hundreds = (int)(hundreds);
    
    return_val = return_val + "." + (convert_hundreds < 10?"0":string.Empty) + convert_hundreds.ToString();
    return return_val;
  }
  
  // given a time, converts it into a string
  // handles negative numbers
  public static string ConvertFloatTo1Dec(float time, bool neg = false) {
    if(time < 0.0f) {
      if(neg) {
        return "-"+ConvertFloatTo1Dec(-time);
      } else {
        return "-.--";
      }
    }
    // Truncates to one decimal, e.g. 2.97 gives "2.9".
    string return_val = ((int)(time)).ToString();
    
    float tenths = 10.0f * (time - ((int)(time)));
    int convert_tenths = (int)(tenths);
    
    return_val = return_val + "." + convert_tenths.ToString();
    return return_val;
  }
  
  // given a time, converts it into a string
  public static string ConvertIntTo2Dec(int time) {
    if(time < 0) {
      return "-.--";
    }
    // Treats time as hundredths, e.g. 1234 gives "12.34".
    int upper = time/100;
    int lower = time - (100 * upper);
    string return_val = upper.ToString();
    
    return_val = return_val + "." + (lower < 10?"0":string.Empty) + lower.ToString();
    
    return return_val;
  }
  
  // given a long, moves the decimal 2 places right and converts it to a string
  public static string TransposeLongTo2Decimal(long t) {
    // The small bias keeps values like 1.2 from landing just under and showing 1.19.
    float convert_t = ((float)t) * 0.01f + 0.0001f;
    return ConvertFloatTo2Dec(convert_t, false);
  }
  
  // converts a color to a string in the form "h, s, b"
  public static string HSBToString(Color c) {
    HSBColor hsb_color = HSBColor.FromColor(c);
    
    string a = RGlobal.ConvertFloatTo2Dec(hsb_color.h, false) + ", " +
               RGlobal.ConvertFloatTo2Dec(hsb_color.s, false) + ", " +
               RGlobal.ConvertFloatTo2Dec(hsb_color.b, false);
    return a;
  }
  
  /// <summary>
  /// Drops the last extension characters, four by default for ".xyz", then the path up to the last
  /// '/'.
  /// </summary>
  public static string ExtractFileName(string file_name, int extension = 4) {
    string a = file_name;
    // Names shorter than extension throw.
    a = a.Remove(a.Length - extension);
    int x = a.LastIndexOf('/');
    a = a.Substring(x+1);
    return a;
  }
  
  
  
  
 }
}
