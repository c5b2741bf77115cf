/*
 * Checks every repository query against the ERP test database by reflection. Methods turns each
 * public, declared, Task-returning instance method of the repository types into a signature
 * string. QueryRunsOnTheErpSchema reloads the sample data and finds the method again by that
 * string. It then calls the method three times with arguments built by Argument and Entity.
 */
using System.Collections;
using System.Reflection;
using Sync.Master.Infra.Data.Repositories;

namespace Sync.Jobs.Tests;

/// <summary>
/// Every query of every repository runs against stubs/erp/schema.sql (+ the Sync's own c360
/// schema) loaded with stubs/erp/sample-data.sql, so missing tables or columns and column types
/// the readers cannot take show up. Each method runs three times, switching the arguments that
/// pick other SQL: nivel 1/2/3, the flags false/true, tipo de data V/P/E and the enums' values.
/// </summary>
[Collection("erp")]
public class RepositorySqlTests(ErpDatabase erp)
{
    public static TheoryData<string> Methods()
    {
        var data = new TheoryData<string>();
        // The signature includes parameter type names, so overloads become separate cases, and it
        // must match the string rebuilt in the test exactly.
        foreach (var method in Repositories().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)).Where(m => typeof(Task).IsAssignableFrom(m.ReturnType)))
            data.Add($"{method.DeclaringType!.Name}.{method.Name}({string.Join(",", method.GetParameters().Select(p => p.ParameterType.Name))})");
        return data;
    }

    [Theory]
    [MemberData(nameof(Methods))]
    public async Task QueryRunsOnTheErpSchema(string signature)
    {
        erp.Clear();
        erp.Execute(File.ReadAllText(Path.Combine(Root(), "stubs", "erp", "sample-data.sql")));
        // Single throws when no method or more than one method matches, so this format has to stay
        // identical to the one in Methods.
        var method = Repositories().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            .Single(m => $"{m.DeclaringType!.Name}.{m.Name}({string.Join(",", m.GetParameters().Select(p => p.ParameterType.Name))})" == signature);
        // Each repository is created through its parameterless constructor, so a repository
        // without one fails here.
        var repository = Activator.CreateInstance(method.DeclaringType!);

        for (var variant = 0; variant < 3; variant++)
        {
            var args = method.GetParameters().Select(p => Argument(p, variant)).ToArray();
            var task = (Task)method.Invoke(repository, args)!;
            await task;
        }
    }

    private static IEnumerable<Type> Repositories() =>
        typeof(LojaRepository).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.Namespace == typeof(LojaRepository).Namespace && t.Name.EndsWith("Repository") && t != typeof(RepositoryBase));

    /// <summary>
    /// Unwraps Nullable&lt;T&gt;, then picks a value from the type and the lowercased parameter
    /// name. Variants 0, 1 and 2 differ only for the names and types that switch SQL, and any other
    /// type is filled in as an entity.
    /// </summary>
    private static object? Argument(ParameterInfo p, int variant)
    {
        var type = Nullable.GetUnderlyingType(p.ParameterType) ?? p.ParameterType;
        var name = p.Name!.ToLowerInvariant();
        var today = DateTime.Today;
        if (type == typeof(DateTime))
            return name.Contains("inicial") || name.Contains("inicio") ? today.AddDays(-40) : name.Contains("hora") ? DateTime.Now : today;
        if (type == typeof(int) || type == typeof(long))
        {
            // nivel and tipoexibicao get 1, 2 and 3 across the variants, top gets 5 and every
            // other number gets 1. ChangeType boxes a long for long parameters.
            object value = name == "nivel" || name == "tipoexibicao" ? variant + 1 : name == "top" ? 5 : 1;
            return Convert.ChangeType(value, type);
        }
        if (type == typeof(bool))
            return variant == 1;
        if (type == typeof(string))
            return name == "tipodata" ? new[] { "V", "P", "E" }[variant] : name == "tipo" ? new[] { "C", "D", "B" }[variant] : "1,2";
        if (type == typeof(List<int>))
            return new List<int> { 1, 2 };
        if (type.IsEnum)
        {
            var values = Enum.GetValues(type);
            // The index is clamped, so a two-value enum gets its first, second and second value
            // again.
            return values.GetValue(Math.Min(variant, values.Length - 1));
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type)!;
            list.Add(Entity(type.GetGenericArguments()[0]));
            return list;
        }
        return Entity(type);
    }

    private static object Entity(Type type)
    {
        var entity = Activator.CreateInstance(type)!;
        foreach (var property in type.GetProperties().Where(x => x.CanWrite))
        {
            var t = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // Writable int, long, decimal, DateTime, string and bool properties get 1, 1L, 1m,
            // today, "1" and false. Properties of other types keep what the constructor set.
            object? value = t == typeof(int) ? 1 : t == typeof(long) ? 1L : t == typeof(decimal) ? 1m : t == typeof(DateTime) ? DateTime.Today : t == typeof(string) ? "1" : t == typeof(bool) ? false : null;
            if (value != null) property.SetValue(entity, value);
        }
        return entity;
    }

    internal static string Root()
    {
        // Walks up from the test binaries' folder to the first ancestor that holds
        // stubs/erp/schema.sql, and throws once the root has been passed.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "stubs", "erp", "schema.sql")))
                return dir.FullName;
        throw new FileNotFoundException("stubs/erp not found");
    }
}
