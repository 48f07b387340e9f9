#!/bin/sh
# Regenerates Resources/Resource.designer.cs from Resources and the manifest, as
# Xamarin's build does: aapt (Debian: apt-get install aapt android-framework-res) gives the ids,
# values/public.xml pins those that the code once wrote as numbers. aapt takes file names in lower
# case only, so the files are copied lower-cased and the designer keeps their own names.
set -e
cd "$(dirname "$0")"
tmp=$(mktemp -d); trap 'rm -rf "$tmp"' EXIT
for f in Resources/*/*.xml; do
	d=$(basename "$(dirname "$f")"); n=$(basename "$f")
	mkdir -p "$tmp/res/$d" "$tmp/gen"
	cp "$f" "$tmp/res/$d/$(echo "$n" | tr A-Z a-z)"
	echo "$n" >> "$tmp/names"
done
aapt package -f -m -M Properties/AndroidManifest.xml -S "$tmp/res" \
	-I /usr/share/android-framework-res/framework-res.apk -J "$tmp/gen"
awk -v names="$tmp/names" '
BEGIN {
	while ((getline n < names) > 0) { sub(/\.xml$/, "", n); real[tolower(n)] = n }
	split("anim Animation attr Attribute color Color dimen Dimension drawable Drawable id Id layout Layout string String style Style xml Xml", m, " ")
	for (i = 1; i < 20; i += 2) kind[m[i]] = m[i + 1]
	print "// Made by make-resource-designer.sh from aapt'"'"'s R.java; do not edit."
	print "namespace RenroFen.Droid\n{\n\tpublic partial class Resource\n\t{"
}
/public static final class/ { if (cur) print "\t\t}\n"; cur = $5; print "\t\tpublic partial class " kind[cur] "\n\t\t{" }
/public static final int/ {
	split($5, a, "="); sub(/;/, "", a[2]); n = a[1]
	if (cur ~ /^(anim|drawable|layout|xml)$/ && (n in real)) n = real[n]
	v = 0; for (i = 3; i <= length(a[2]); i++) v = v * 16 + index("0123456789abcdef", substr(a[2], i, 1)) - 1
	printf "\t\t\tpublic const int %s = %d;\n", n, v
}
END { print "\t\t}\n\t}\n}" }' "$(find "$tmp/gen" -name R.java)" > Resources/Resource.designer.cs
