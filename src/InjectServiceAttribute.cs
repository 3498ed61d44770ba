/*
 * A marker for fields that the engine fills with service instances when an entity is registered;
 * only fields whose type derives from Service are filled.
 */
using System;

public class InjectServiceAttribute : Attribute {

}
