/*
 * Advances every live entity that has simple physics data by one step and then resolves overlaps
 * between them. tickPhysics applies gravity, damping and movement, stores the sort axis in sAxis,
 * and then calls the list-level solveEntityEntityCollisions. That solver sorts the alive list
 * along the axis, prunes pairs with a sweep along it and checks bounding spheres. It hands
 * overlapping pairs to the pair-level overload, which pushes zones apart by inverse weight,
 * cancels the closing velocity and reports contacts to logic objects. The list-level solver reads
 * sAxis, so it relies on an earlier tickPhysics call having set it.
 */
using UnityEngine;

public static class FEntityPhysics {
	
	/// <summary>
	/// Added to velocity once per tick and not scaled by timeScale; the default pulls down 0.001
	/// units per tick along y.
	/// </summary>
	public static Vector3 FGravity = new Vector3(0, -0.001f, 0.0f);
	
	/// <summary>
	/// Axis set by the latest tickPhysics and read by the collision sweep; it keeps that value
	/// between calls.
	/// </summary>
	static SortAxis sAxis;
	
	public static void setGravity(Vector3 gVector)
	{
		FGravity = gVector;
	}
	
	/// <summary>
	/// Gravity and damping act on velocity once per call, while the move scales velocity by
	/// timeScale. Example: velocity zero, default gravity, dampValue 0.9 and timeScale 2 give
	/// velocity (0,-0.0009,0) and a move of -0.0018 in y.
	/// </summary>
	public static void tickPhysics(FEntityEngine engine, SortAxis axel, float timeScale)
	{
		sAxis = axel;
		
		for(int i = 0; i < engine.m_aliveCount; i++)
		{
			int entId = engine.m_aliveList[i];
			if(engine.m_entities[entId].hasSimplePhysicsData)
			{
				// Apply Gravity
				if(engine.m_entities[entId].simplePhysicsData.affectedByGravity)
				{
					engine.m_entities[entId].simplePhysicsData.velocity += FGravity;
				}
				
				// Apply Damping
				engine.m_entities[entId].simplePhysicsData.velocity *= engine.m_entities[entId].simplePhysicsData.dampValue;
				
				// Move entities
				Vector3 newPosition = engine.m_entities[entId].position;	
				newPosition += engine.m_entities[entId].simplePhysicsData.velocity * timeScale;	
				// Position goes through setEntityPosition here, while the pair solver writes the
				// position fields directly.
				engine.setEntityPosition(entId, newPosition);
			}
		}
		// Collisions are solved after every entity has moved, so pairs are tested at their new
		// positions.
		solveEntityEntityCollisions(engine);
	}
	
	public static void solveEntityEntityCollisions(FEntityEngine engine)
	{
		// The early break in the inner loop needs the alive list ordered by sortVal along sAxis,
		// so this sort must run before the loops.
		engine.sortAliveListByDistanceFromWorldCenter(sAxis);	
		int count = engine.m_aliveCount;
		for(int i = 0; i < count; i++)
		{
			int e1 = engine.m_aliveList[i];
			// A -1 entry ends the scan of the alive list.
			if(e1 == -1) break;
			
			if(engine.m_entities[e1].hasSimplePhysicsData && 
				engine.m_entities[e1].collisionData.collisionResponse != CollisionResponse.disabled)
			{
				Vector3 e1Pos = engine.m_entities[e1].position;	
				float e1BBRad = engine.m_entities[e1].collisionData.bbRad;	
				// If sAxis matches none of x, y or z, e1SortMax stays 0 and the sweep uses that
				// value.
				float e1SortMax = 0.0f;
				
				if(sAxis == SortAxis.x)
				{
					e1SortMax = engine.m_entities[e1].position.x + e1BBRad;	
				}
				else if (sAxis == SortAxis.y)
				{
					e1SortMax = engine.m_entities[e1].position.y + e1BBRad;	
				}
				else if (sAxis == SortAxis.z)
				{
					e1SortMax = engine.m_entities[e1].position.z + e1BBRad;	
				}

				int e1Mask = engine.m_entities[e1].collisionData.collisionMask;	
				
				for(int j = i + 1; j < count; j++)
				{
					int e2 = engine.m_aliveList[j];
					if(e2 == -1) break;
										
					if(engine.m_entities[e2].hasSimplePhysicsData)
					{
						// Check SortAxes
						float e2SortMin = engine.m_entities[e2].simplePhysicsData.sortVal;	
						
						// Later entries have sortVal at least e2SortMin, so none of them can
						// overlap e1 along the axis. Example: e1 at x 5 with bbRad 1 gives 6, and
						// an e2 with sortVal 6.5 ends the inner loop.
						if(e1SortMax < e2SortMin)
						{
							break;
						}
						else
						{
							// Check Masks
							if(
								  engine.m_entities[e2].collisionData.collisionResponse != CollisionResponse.disabled &&
							       FEntityEngine.getFlag(e1Mask, (int)engine.m_entities[e2].collisionData.collisionType)
							)
							{
								// Check intersection
								float e2BBRad = engine.m_entities[e2].collisionData.bbRad;
								// Holds the sum of both radii, which is squared in the test below
								// so no square root is needed. Example: radii 1 and 2 give 3, so
								// centres 2.5 apart (6.25 < 9) go on to the zone test.
								float bbRadSqr = e1BBRad + e2BBRad;
								Vector3 e2Pos = engine.m_entities[e2].position;		
								Vector3 distVec = e1Pos - e2Pos;
								float distVecSqrMagnitude = distVec.sqrMagnitude;
							
								if(distVecSqrMagnitude < bbRadSqr * bbRadSqr)
								{
									// The pair has passed e1's mask for e2's type and the
									// bounding-sphere test; e2's own mask is not consulted.
									solveEntityEntityCollisions(engine, e1, e2);
								}
							}
						}
					}		
				}		
			}
		}
	}
	
	/// <summary>
	/// Each zone of e1 is tested against each zone of e2, with zone centres offset by
	/// rotatedLocalPos and radii scaled by entity scale. Positions and velocities are worked on in
	/// locals and written back once after the loops, so positions pushed by one zone pair are seen
	/// by later pairs.
	/// </summary>
	public static void solveEntityEntityCollisions(FEntityEngine engine, int e1, int e2)
	{
		// Retrieve entities
		Vector3 e1Pos = engine.m_entities[e1].position;	
		Vector3 e2Pos = engine.m_entities[e2].position;	
		Vector3 e1Vel = engine.m_entities[e1].simplePhysicsData.velocity;	
		Vector3 e2Vel = engine.m_entities[e2].simplePhysicsData.velocity;	
		float e1Weight = engine.m_entities[e1].simplePhysicsData.weight;	
		float e2Weight = engine.m_entities[e2].simplePhysicsData.weight;	
		CollisionResponse e1CollResp = engine.m_entities[e1].collisionData.collisionResponse;	
		CollisionResponse e2CollResp = engine.m_entities[e2].collisionData.collisionResponse;	
		// A sensor on either side turns the whole pair into a notification, with no push and no
		// velocity change.
		bool isSensor = (e1CollResp == CollisionResponse.sensor || e2CollResp == CollisionResponse.sensor);
		bool sendCollisionPhysicsMessage = false;
		
		if(e1CollResp == CollisionResponse.immovable)
		{
			// An immovable side gets the largest weight, so its inverse mass is nearly zero and
			// the other side takes almost all of the push and impulse.
			e1Weight = float.MaxValue;
		}
		
		if(e2CollResp == CollisionResponse.immovable)
		{
			e2Weight = float.MaxValue;
		}
		
		FCollision e1Collision = new FCollision();
		FCollision	e2Collision = new FCollision();
	
		for(int p = 0; p < engine.m_entities[e1].collisionData.collisionZoneCount; p++)
		{
			Vector3 e1ZoneGlobalPos = e1Pos + engine.m_entities[e1].collisionData.collisionZones[p].rotatedLocalPos;
			float e1ZoneRadius = engine.m_entities[e1].collisionData.collisionZones[p].radius * engine.m_entities[e1].scale;
			for(int q = 0; q < engine.m_entities[e2].collisionData.collisionZoneCount; q++)
			{
				// Check to see if zones collide
				Vector3 e2ZoneGlobalPos = e2Pos + engine.m_entities[e2].collisionData.collisionZones[q].rotatedLocalPos;
				float e2ZoneRadius = engine.m_entities[e2].collisionData.collisionZones[q].radius * engine.m_entities[e2].scale;
				
				Vector3 dist = e1ZoneGlobalPos - e2ZoneGlobalPos;
				
				float mag = dist.magnitude;
				
				// Coincident zone centres get a tiny distance so the divisions below stay finite.
				if(mag == 0)
				{
					mag = 0.0000001f;
				}
				
				if(mag < (e1ZoneRadius + e2ZoneRadius))
				{					
					// Collision!						
					// Repel Entities
					float scalar = ((e1ZoneRadius + e2ZoneRadius) - mag) / mag;
					// Overlap points from e2's zone toward e1's zone, and its length equals the
					// penetration depth. Example: radii 1 and 1 with centres 1.5 apart give scalar
					// 0.5/1.5, an overlap 0.5 long.
					Vector3 overlap = dist * scalar;
										
					if(isSensor)
					{
						// handle collision events
						FCollision sensorCallback;
						sensorCallback.normal = Vector3.Normalize(overlap);
						// The contact point is on the surface of e1's zone on the side facing e2,
						// and both entities get the same point.
						sensorCallback.position = e1ZoneGlobalPos - e1ZoneRadius * dist / mag; // relative to e1 & e2 !
						sensorCallback.impulse = 0.0f;
						
						sensorCallback.collidedWithId = e2;
						if(engine.m_entities[e1].hasLogicObject)
						{
							engine.m_entities[e1].logicObject.handleCollision(sensorCallback, 1);  // "Logic" because we actually want to use the physics shape
						}
						
						sensorCallback.collidedWithId = e1;
						if(engine.m_entities[e2].hasLogicObject)
						{
							engine.m_entities[e2].logicObject.handleCollision(sensorCallback, 2);  // "Logic" because we actually want to use the physics shape
						}
						// Returns at the first overlapping zone pair, so each sensor gets at most
						// one callback per pair and no position or velocity is written back.
						return;						
					}

					// Repel
					float e1InvMass = 1.0f / e1Weight;
					float e2InvMass = 1.0f / e2Weight;
					float totalInvMass = e1InvMass + e2InvMass;
					// Example: weights 1 and 3 give inverse masses 1 and 1/3, so e1 takes 0.75 of
					// the overlap and e2 takes 0.25.
					float e1ForceFactor = e1InvMass / totalInvMass;
					float e2ForceFactor = e2InvMass / totalInvMass;
	
					if(e1CollResp != CollisionResponse.immovable)
					{
						e1Pos += overlap * e1ForceFactor;
					}
	
					if(e2CollResp != CollisionResponse.immovable)
					{
						e2Pos -= overlap * e2ForceFactor;
					}

					// Bounce
					Vector3 relVelocity = e1Vel - e2Vel;
					Vector3 collisionNormal = Vector3.Normalize(overlap);
					float separatingVelocity = Vector3.Dot(relVelocity, collisionNormal);
					
					// A non-positive value means the zones are approaching or at rest along the
					// normal; separating pairs are only pushed apart.
					if(separatingVelocity <= 0) 
					{						
						// The impulse cancels the normal relative velocity; the rebound comes from the
						// logic objects' handleCollision, which push back by FCollision.impulse.
						float newSepVelocity = (-(1.0f * separatingVelocity)) / totalInvMass;
						
						// Example: both weights 1 and e1 moving (-2,0,0) toward a resting e2 with
						// normal (1,0,0) give separatingVelocity -2 and newSepVelocity 1. Both
						// then end at (-1,0,0), so their closing speed is zero.
						Vector3 impulsePerIMass = collisionNormal * newSepVelocity;						
						Vector3 e1Impulse = impulsePerIMass * e1InvMass;
						Vector3 e2Impulse = (-impulsePerIMass) * e2InvMass;

						if(e1CollResp != CollisionResponse.immovable)
						{
							e1Vel += e1Impulse;
						}
						
						if(e2CollResp != CollisionResponse.immovable)
						{
							e2Vel += e2Impulse;
						}				
					
						sendCollisionPhysicsMessage = true;						
						
						// Later approaching zone pairs overwrite these records, so only the last
						// one is reported, while the velocity changes from every pair add up.
						if(engine.m_entities[e1].hasLogicObject)
						{
							e1Collision.normal = collisionNormal;
							e1Collision.position = e1ZoneGlobalPos - e1ZoneRadius * dist / mag; // relative to e1 & e2 !
							e1Collision.collidedWithId = e2;
							e1Collision.impulse = newSepVelocity * e1InvMass;
						}
						
						if(engine.m_entities[e2].hasLogicObject)
						{
							e2Collision.normal = -collisionNormal;
							e2Collision.position = e1ZoneGlobalPos - e1ZoneRadius * dist / mag; // relative to e1 & e2 !
							e2Collision.collidedWithId = e1;
							e2Collision.impulse = newSepVelocity * e2InvMass;
						}
					}
				}
			}
		}

		// Update entities
		engine.m_entities[e1].position = e1Pos;	
		engine.m_entities[e2].position = e2Pos;	
		engine.m_entities[e1].simplePhysicsData.velocity = e1Vel;	
		engine.m_entities[e2].simplePhysicsData.velocity = e2Vel;	

		// handle collision events
		if(sendCollisionPhysicsMessage)
		{
			// Callbacks run after positions and velocities are stored, so a handler sees the
			// resolved state; e1 gets 1 and e2 gets 2 as the second argument.
			if(engine.m_entities[e1].hasLogicObject)
			{
				engine.m_entities[e1].logicObject.handleCollision(e1Collision, 1);  // "Logic" because we actually want to use the physics shape 
			}
			
			if(engine.m_entities[e2].hasLogicObject)
			{
				engine.m_entities[e2].logicObject.handleCollision(e2Collision, 2);  // "Logic" because we actually want to use the physics shape 
			}
		}
	}
}
