/*
 * Finds rule plug-ins: the first call scans the ProcessRules folder beside the executable for
 * DLLs, creates one object of each loadable type and keeps those that implement IRule, caching the
 * list in _rules. Later calls and GetRule reuse that cached list, so DLLs added after the first
 * scan are not seen by this class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using OmnimudCommonRules;

namespace omnimud
{
    public static class CProcessRules
    {
        private static List<IRule> _rules;
        public static List<IRule> GetProcessRules()
        {
            if (_rules != null) return _rules;
            _rules = new List<IRule>();
            List<string> fullnames = new List<string>();
            List<string> names = new List<string>();
            if (Directory.Exists(System.Windows.Forms.Application.StartupPath+"\\ProcessRules"))
            {
                Assembly asm;
                IRule rule;
                Object obj;
                string[] files = Directory.GetFiles(System.Windows.Forms.Application.StartupPath + "\\ProcessRules\\","*.dll");
                foreach (string file in files)
                {
                    try
                    {
                        asm = Assembly.LoadFile(file);
                        // An assembly whose FullName was already loaded from another file is
                        // skipped, as is a rule whose Name is already taken below, so the first
                        // one met in GetFiles order wins.
                        if (fullnames.Contains(asm.FullName)) continue;
                        fullnames.Add(asm.FullName);
                        // A type that cannot be loaded comes back as null, which the catch below
                        // skips, so the assembly's other rules still load.
                        Type[] types;
                        try { types = asm.GetTypes(); }
                        catch (ReflectionTypeLoadException ex) { types = ex.Types; }
                        foreach (Type t in types)
                        {
                            try
                            {
                                // Every type is instantiated, not only IRule ones; abstract types,
                                // interfaces and types without a parameterless constructor throw
                                // and are ignored by the empty catch.
                                obj = Activator.CreateInstance(t);
                                if (!(obj is IRule)) continue;
                                rule = (IRule)obj;
                                if (names.Contains(rule.Name)) continue;
                                names.Add(rule.Name);
                                _rules.Add(rule);
                            }
                            catch (Exception) { } //Activator
                        }
                    }
                    catch (BadImageFormatException) { } // LoadFile
                    catch (Exception) { } //LoadFile
                }
            }
            return _rules;
        }
        //Obtiene un proceso en espedíficio de la lista con su nombre
        public static IRule GetRule(string name)
        {
            // Lower-casing both sides makes the lookup case-insensitive; the first match in load
            // order is returned, or null when none matches.
            name = name.ToLower();
            if (_rules == null)
                GetProcessRules();
            foreach (IRule rule in _rules)
            {
                if (rule.Name.ToLower() == name)
                {
                    return rule;
                }
            }
            return null;
        }
    }
}
