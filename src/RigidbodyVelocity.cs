/*
 * Keeps a copy of a Rigidbody's velocity and angular velocity, taken once at construction.
 */
using UnityEngine;

public class RigidbodyVelocity
{//控えとして

    public Vector3 velocity;
    public Vector3 angularVelocity;

    //コンストラクタ
    public RigidbodyVelocity(Rigidbody rigidbody)
    {

        velocity = rigidbody.velocity;
        angularVelocity = rigidbody.angularVelocity;
    }
}
