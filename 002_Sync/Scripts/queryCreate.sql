-- The Sync's own schema, run by setup step 0 when schema c360 has no tables.
-- c360.log: LogRepository (routine id, local time, text); c360.token: TokenRepository (the access key).
CREATE SCHEMA IF NOT EXISTS c360;

CREATE TABLE IF NOT EXISTS c360.log (
    id serial PRIMARY KEY,
    id_rotina integer NOT NULL,
    datahora timestamp NOT NULL,
    descricao text NOT NULL
);

CREATE TABLE IF NOT EXISTS c360.token (
    id integer NOT NULL,
    chave text NOT NULL
);
