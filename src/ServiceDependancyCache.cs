/*
 * Finds and caches, per type, the instance fields marked InjectService whose type is Service or
 * derived from it. Each type is scanned once, including all its base classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public static class ServiceDependancyCache {

	private static Dictionary<Type, List<FieldInfo>> servicesInfo = new Dictionary<Type, List<FieldInfo>>();

	public static List<FieldInfo> GetServiceFields(Type type) {
		if(!servicesInfo.ContainsKey(type)) {
			AddInfo(type);
		}

		return servicesInfo[type];
	}

	private static void AddInfo(Type type) {

		Type originalType = type;
		List<FieldInfo> fields = new List<FieldInfo>();

		do {
			// Private fields declared in base classes are not returned for the derived type, so
			// each base type is scanned in turn.
			fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Where(e => Attribute.IsDefined(e, typeof(InjectServiceAttribute)) && typeof(Service).IsAssignableFrom(e.FieldType)));
			type = type.BaseType;
		} while(type != null);

		servicesInfo[originalType] = fields;
	}

}
