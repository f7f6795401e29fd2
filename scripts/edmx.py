#!/usr/bin/env python3
"""Database-first metadata of one context, as the designer would write it from the database:
reads the context class (its DbSets, composable table functions and function imports) and the
entity classes it names, and writes src/WelnoMex/Metadata/<Context>.csdl|.ssdl|.msl (SQL Server's
store model). With --ddl it prints PostgreSQL tables for the sets that are not views (V_*).

  scripts/edmx.py <path of the context .cs> [--key Entity=COL,COL ...] [--identity Entity=COL ...] [--view Entity ...] [--ddl]

Keys: --key, else --identity (one key column that the store generates, not named <...>_SK), else
the class's <...>_SK (an identity on a table), else UK_KEY, else every non-nullable column."""
import glob, os, re, sys
from xml.sax.saxutils import escape

top = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
args = sys.argv[1:]
ctx_path = args.pop(0)
keys, identities, views, ddl = {}, set(), set(), False
while args:
    a = args.pop(0)
    if a == "--key":
        e, cols = args.pop(0).split("=")
        keys[e] = cols.split(",")
    elif a == "--identity":
        e, col = args.pop(0).split("=")
        keys[e] = [col]
        identities.add(e)
    elif a == "--view":
        views.add(args.pop(0))
    elif a == "--ddl":
        ddl = True

src = open(ctx_path, encoding="utf-8-sig").read()
ctx = re.search(r"class\s+(\w+)\s*:\s*DbContext", src).group(1)
ns = re.search(r"namespace\s+([\w.]+)", src).group(1)
model = ctx + "Model"
sets = re.findall(r"DbSet<(\w+)>\s+(\w+)", src)
tvfs = []  # (name, result class, [params])
for m in re.finditer(r"IQueryable<((?:Nullable<)?\w+>?)>\s+(\w+)\s*\(.*?CreateQuery<[\w<>]+>\(\"\[\w+\]\.\[(\w+)\]\(([^)]*)\)", src, re.S):
    tvfs.append((m.group(3), m.group(1), re.findall(r"@(\w+)", m.group(4))))
procs = []  # (name, [params])
for m in re.finditer(r"public\s+virtual\s+int\s+(\w+)\s*\(([^)]*)\)\s*\{(.*?)ExecuteFunction\(\"(\w+)\"", src, re.S):
    procs.append((m.group(4), re.findall(r"new ObjectParameter\(\"(\w+)\",\s*\w+\)", m.group(3))))

files = [f for f in glob.glob(os.path.join(top, "src", "**", "*.cs"), recursive=True) if "/bin/" not in f and "/obj/" not in f]
texts = {f: open(f, encoding="utf-8-sig").read() for f in files}

def props(cls):
    found = []
    for f, t in texts.items():
        m = re.search(r"\bclass\s+%s\b[^{]*\{" % cls, t)
        if m:
            file_ns = re.search(r"namespace\s+([\w.]+)", t).group(1)
            found.append((file_ns != ns, f, t, m.end()))
    if not found:
        sys.exit("no class " + cls)
    found.sort()
    _, f, t, start = found[0]
    depth, i = 1, start
    while depth:
        depth += {"{": 1, "}": -1}.get(t[i], 0)
        i += 1
    body = t[start:i]
    out = []
    for m in re.finditer(r"public\s+(?:virtual\s+)?([\w.<>?]+)\s+(\w+)\s*\{\s*get;\s*set;\s*\}", body):
        ty, name = m.group(1), m.group(2)
        nullable = ty.endswith("?") or ty.startswith("Nullable<") or ty == "string"
        base = re.sub(r"^Nullable<(.*)>$", r"\1", ty).rstrip("?").replace("System.", "")
        if base in TYPES:
            out.append((name, base, nullable))
    return out

# CLR type: (CSDL type and facets, SSDL type and facets, PostgreSQL type)
TYPES = {
    "string": ('Type="String"', 'Type="nvarchar(max)"', "varchar"),
    "int": ('Type="Int32"', 'Type="int"', "integer"),
    "decimal": ('Type="Decimal"', 'Type="decimal"', "numeric"),
    "DateTime": ('Type="DateTime"', 'Type="datetime"', "timestamp"),
    "byte": ('Type="Byte"', 'Type="tinyint"', "smallint"),
    "bool": ('Type="Boolean"', 'Type="bit"', "boolean"),
}

# PostgreSQL words a column may not be named unquoted (reserved and type/function names); quoted in the DDL.
RESERVED = set("""all analyse analyze and any array as asc asymmetric authorization binary both case cast check
collate collation column concurrently constraint create cross current_catalog current_date
current_role current_schema current_time current_timestamp current_user default deferrable desc
distinct do else end except false fetch for foreign freeze from full grant group having ilike in
initially inner intersect into is isnull join lateral leading left like limit localtime
localtimestamp natural not notnull null offset on only or order outer overlaps placing primary
references returning right select session_user similar some symmetric table tablesample then to
trailing true union unique user using variadic verbose when where window with""".split())

def col(name):
    return '"%s"' % name.lower() if name.lower() in RESERVED else name.lower()

def is_view(e):
    return e in views or e.startswith("V_")

def key_of(e, ps):
    if e in keys:
        return keys[e], e in identities
    names = [p[0] for p in ps]
    sk = [n for n in names if n.endswith("_SK")]
    if sk and not is_view(e):
        return [sk[0]], True
    if "UK_KEY" in names:
        return ["UK_KEY"], False
    if sk:
        return [sk[0]], False
    nn = [p[0] for p in ps if not p[2]]
    return (nn or names[:1]), False

csdl, ssdl, msl = [], [], []
ddl_out = []
for cls, setname in sets:
    ps = props(cls)
    key, identity = key_of(cls, ps)
    csdl.append('    <EntityType Name="%s">\n      <Key>%s</Key>' % (cls, "".join('<PropertyRef Name="%s" />' % k for k in key)))
    ssdl.append('    <EntityType Name="%s">\n      <Key>%s</Key>' % (cls, "".join('<PropertyRef Name="%s" />' % k for k in key)))
    cols = []
    for name, base, nullable in ps:
        nul = "false" if name in key or not nullable else "true"
        nattr = ' Nullable="false"' if nul == "false" else ""
        gen = ' annotation:StoreGeneratedPattern="Identity"' if identity and name == key[0] else ""
        sgen = ' StoreGeneratedPattern="Identity"' if identity and name == key[0] else ""
        csdl.append('      <Property Name="%s" %s%s%s />' % (name, TYPES[base][0], nattr, gen))
        ssdl.append('      <Property Name="%s" %s%s%s />' % (name, TYPES[base][1], nattr, sgen))
        if identity and name == key[0]:
            cols.append("    %s integer GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY" % name.lower())
        else:
            cols.append("    %s %s%s" % (col(name), TYPES[base][2], "" if nul == "true" else " NOT NULL"))
    csdl.append("    </EntityType>")
    ssdl.append("    </EntityType>")
    msl.append('      <EntitySetMapping Name="%s">\n        <EntityTypeMapping TypeName="%s.%s">\n          <MappingFragment StoreEntitySet="%s">\n%s\n          </MappingFragment>\n        </EntityTypeMapping>\n      </EntitySetMapping>'
               % (setname, model, cls, cls, "\n".join('            <ScalarProperty Name="%s" ColumnName="%s" />' % (p[0], p[0]) for p in ps)))
    if not is_view(cls):
        if not identity:
            cols.append("    PRIMARY KEY (%s)" % ", ".join(k.lower() for k in key))
        ddl_out.append("CREATE TABLE %s (\n%s\n);" % (cls.lower(), ",\n".join(cols)))

def scalar(result):
    # A function of scalars (IQueryable<Nullable<int>>): the CLR type, and its one column named as
    # the single property of <function>_Result where that class exists, else as the function.
    base = re.sub(r"^Nullable<(.*)>$", r"\1", result).replace("System.", "")
    return base if base in TYPES else None

for name, result, params in tvfs:
    if scalar(result):
        try:
            col = props(name + "_Result")[0][0]
        except SystemExit:
            col = name
        b = scalar(result)
        ssdl.append('    <Function Name="%s" Aggregate="false" BuiltIn="false" NiladicFunction="false" IsComposable="true" ParameterTypeSemantics="AllowImplicitConversion" Schema="dbo">\n      <ReturnType>\n        <CollectionType>\n          <RowType>\n            <Property Name="%s" %s Nullable="true" />\n          </RowType>\n        </CollectionType>\n      </ReturnType>\n%s\n    </Function>'
                    % (name, col, TYPES[b][1], "\n".join('      <Parameter Name="%s" Type="nvarchar" Mode="In" />' % p for p in params)))
        msl.append('      <FunctionImportMapping FunctionImportName="%s" FunctionName="%s.Store.%s" />' % (name, model, name))
        # (Parameters are named p_<name>: PostgreSQL forbids an input named like a result column.)
        ddl_out.append("-- %s(%s) RETURNS TABLE (%s %s)" % (name.lower(), ", ".join("p_" + p.lower() + " varchar" for p in params), col.lower(), TYPES[b][2]))
        continue
    ps = props(result)
    csdl.append('    <ComplexType Name="%s">\n%s\n    </ComplexType>' % (result, "\n".join('      <Property Name="%s" %s%s />' % (n, TYPES[b][0], "" if nl else ' Nullable="false"') for n, b, nl in ps)))
    ssdl.append('    <Function Name="%s" Aggregate="false" BuiltIn="false" NiladicFunction="false" IsComposable="true" ParameterTypeSemantics="AllowImplicitConversion" Schema="dbo">\n      <ReturnType>\n        <CollectionType>\n          <RowType>\n%s\n          </RowType>\n        </CollectionType>\n      </ReturnType>\n%s\n    </Function>'
                % (name, "\n".join('            <Property Name="%s" %s%s />' % (n, TYPES[b][1], "" if nl else ' Nullable="false"') for n, b, nl in ps),
                   "\n".join('      <Parameter Name="%s" Type="nvarchar" Mode="In" />' % p for p in params)))
    msl.append('      <FunctionImportMapping FunctionImportName="%s" FunctionName="%s.Store.%s">\n        <ResultMapping>\n          <ComplexTypeMapping TypeName="%s.%s">\n%s\n          </ComplexTypeMapping>\n        </ResultMapping>\n      </FunctionImportMapping>'
               % (name, model, name, model, result, "\n".join('            <ScalarProperty Name="%s" ColumnName="%s" />' % (n, n) for n, b, nl in ps)))
    ddl_out.append("-- %s(%s) RETURNS TABLE (%s)" % (name.lower(), ", ".join("p_" + p.lower() + " varchar" for p in params), ", ".join("%s %s" % (n.lower(), TYPES[b][2]) for n, b, nl in ps)))
for name, params in procs:
    ssdl.append('    <Function Name="%s" Aggregate="false" BuiltIn="false" NiladicFunction="false" IsComposable="false" ParameterTypeSemantics="AllowImplicitConversion" Schema="dbo">%s\n    </Function>'
                % (name, "".join('\n      <Parameter Name="%s" Type="nvarchar" Mode="In" />' % p for p in params)))
    msl.append('      <FunctionImportMapping FunctionImportName="%s" FunctionName="%s.Store.%s" />' % (name, model, name))

container = [' <EntitySet Name="%s" EntityType="Self.%s" />' % (s, c) for c, s in sets]
fimports = []
for name, result, params in tvfs:
    fimports.append('      <FunctionImport Name="%s" IsComposable="true" ReturnType="Collection(%s)">%s\n      </FunctionImport>'
                    % (name, TYPES[scalar(result)][0].split('"')[1] if scalar(result) else model + "." + result, "".join('\n        <Parameter Name="%s" Mode="In" Type="String" />' % p for p in params)))
for name, params in procs:
    fimports.append('      <FunctionImport Name="%s">%s\n      </FunctionImport>' % (name, "".join('\n        <Parameter Name="%s" Mode="In" Type="String" />' % p for p in params)))

out = os.path.join(top, "src", "WelnoMex", "Metadata")
os.makedirs(out, exist_ok=True)
head = "<!-- %s: database-first model, written by scripts/edmx.py from the context and its classes. -->\n" % ctx
class Out:
    """An output file, indented one space a level."""
    def __init__(self, path):
        self.f = open(path, "w")
    def __enter__(self):
        return self
    def __exit__(self, *a):
        self.f.close()
    def write(self, text):
        self.f.write(re.sub(r"(?m)^( +)", lambda m: " " * (len(m.group(1)) // 2), text))

with Out(os.path.join(out, ctx + ".csdl")) as f:
    f.write('<?xml version="1.0" encoding="utf-8"?>\n' + head +
            '<Schema Namespace="%s" Alias="Self" annotation:UseStrongSpatialTypes="false" xmlns:annotation="http://schemas.microsoft.com/ado/2009/02/edm/annotation" xmlns="http://schemas.microsoft.com/ado/2009/11/edm">\n'
            '  <EntityContainer Name="%s" annotation:LazyLoadingEnabled="true">\n%s\n%s\n  </EntityContainer>\n%s\n</Schema>\n'
            % (model, ctx, "\n".join("   " + c for c in container), "\n".join(fimports), "\n".join(csdl)))
with Out(os.path.join(out, ctx + ".ssdl")) as f:
    f.write('<?xml version="1.0" encoding="utf-8"?>\n' + head +
            '<Schema Namespace="%s.Store" Provider="System.Data.SqlClient" ProviderManifestToken="2012" Alias="Self" xmlns:store="http://schemas.microsoft.com/ado/2007/12/edm/EntityStoreSchemaGenerator" xmlns="http://schemas.microsoft.com/ado/2009/11/edm/ssdl">\n'
            '  <EntityContainer Name="%sStoreContainer">\n%s\n  </EntityContainer>\n%s\n</Schema>\n'
            % (model, model, "\n".join('    <EntitySet Name="%s" EntityType="Self.%s" Schema="dbo" Table="%s" store:Type="%s" />' % (c, c, c, "Views" if is_view(c) else "Tables") for c, s in sets), "\n".join(ssdl)))
with Out(os.path.join(out, ctx + ".msl")) as f:
    f.write('<?xml version="1.0" encoding="utf-8"?>\n' + head +
            '<Mapping Space="C-S" xmlns="http://schemas.microsoft.com/ado/2009/11/mapping/cs">\n  <EntityContainerMapping StorageEntityContainer="%sStoreContainer" CdmEntityContainer="%s">\n%s\n  </EntityContainerMapping>\n</Mapping>\n'
            % (model, ctx, "\n".join(msl)))
if ddl:
    print("\n\n".join(ddl_out))
