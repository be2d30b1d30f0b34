-- The example's sample data source: one table of orders over several months and the report over it.
CREATE TABLE orders (
    id integer PRIMARY KEY,
    title text NOT NULL,
    customer text NOT NULL,
    amount numeric(10, 2) NOT NULL,
    created timestamp NOT NULL
);

INSERT INTO orders (id, title, customer, amount, created)
SELECT i, 'Order ' || i, (ARRAY['Acme', 'Globex', 'Initech'])[i % 3 + 1], i * 10.5,
       timestamp '2026-07-05 09:00' + i * interval '5 days'
FROM generate_series(1, 30) AS i;

-- The report: the orders created from begindate up to, not including, enddate.
CREATE FUNCTION order_report(begindate timestamp, enddate timestamp)
RETURNS TABLE (id integer, title text, customer text, amount numeric, created timestamp) AS $$
    SELECT id, title, customer, amount, created FROM orders
    WHERE created >= begindate AND created < enddate
    ORDER BY created;
$$ LANGUAGE sql;
