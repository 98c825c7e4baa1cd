using UnityEngine;
using System;

public static class MiscTools
{
    public static Quaternion getRandomRotationInZXPlane()
    {
        // - Get random angle in z space
        Quaternion randRotation = UnityEngine.Random.rotation;

        // - Clear angle in x and z space so it only applied to zx plane
        Vector3 newAngle = randRotation.eulerAngles;
        newAngle.z = 0.0f;
        // Keeps only the yaw, so the rotation stays flat about the vertical axis.
        newAngle.x = 0;
        return Quaternion.Euler(newAngle);
    }//End getRandomRotationInZXPlane()

    public static Quaternion getRotationToTargetPointInZXPlane(Vector3 _fromPosition, Vector3 _targetPoint)
    {
        Vector3 difference = _targetPoint - _fromPosition;
        // Height difference is dropped; if the points match in x and z the look direction is zero.
        difference.y = 0.0f;
        return Quaternion.LookRotation(difference);
    }//End getRotationToTargetPoint()


    //Small helper method, shuffles the array in place
    public static T[] shuffleArray<T>(T[] _array)
    {
        for (int i = _array.Length; i > 1; i--)
        {
            int randomMinMax = UnityEngine.Random.Range(0, i);
            T temporaryValue = _array[randomMinMax];
            _array[randomMinMax] = _array[i - 1];
            _array[i - 1] = temporaryValue;
        }
        return _array;
    }



    public static T getRandomValueFromArray<T>(T[] _array)
    {
        // Shuffles the caller's array in place to pick a value, and throws on an empty array.
        T[] shuffeledArray = MiscTools.shuffleArray(_array);
        return shuffeledArray[0];
    }

    public static Vector3 eulerRotationToDirectionVector(Vector3 _eulerRotation, Vector3 _relativeForward)
    {
        // Only the y angle is used; x and z in the rotation are ignored.
        return Quaternion.AngleAxis(_eulerRotation.y, Vector3.up) * _relativeForward;
    }
}
